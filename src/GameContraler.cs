using UnityEngine;

/// <summary>
/// 触摸控制
/// Base of the scripts that take touches: OnTouch turns GameTouch's states into the three calls,
/// with screen positions (origin bottom-left). begin and move are the first touch's start and
/// current point in the 720x1280 design space.
/// </summary>
public abstract class GameContraler : MonoBehaviour
{
	protected Vector2 begin;
	protected Vector2 move;

	public virtual void OnTouchBegan (GameTouch touch, int touchIndex, float x, float y)
	{
	}

	public virtual void OnTouchMoved (GameTouch touch, int touchIndex, float x, float y)
	{
	}

	public virtual void OnTouchEnded (GameTouch touch, int touchIndex, float x, float y)
	{
	}

	protected void OnTouch ()
	{
		for (int i = 0; i < GameTouch.TOUCH_MAX; i++) {
			byte state = GameTouch.touchStates [i];
			float x = GameTouch.positions [i].x;
			float y = GameTouch.positions [i].y;
			if (i == 0 && state != GameTouch.TS_NULL) {
				move = new Vector2 (GameTouch.convertPositions [0].x / UI.autoScaleWidth, GameTouch.convertPositions [0].y / UI.autoScaleHeight);
				if (state == GameTouch.TS_BEGAN) {
					begin = move;
				}
			}
			switch (state) {
			case GameTouch.TS_BEGAN:
				OnTouchBegan (GameTouch.touches [i], i, x, y);
				break;
			case GameTouch.TS_MOVED:
				OnTouchMoved (GameTouch.touches [i], i, x, y);
				break;
			case GameTouch.TS_ENDED:
				OnTouchEnded (GameTouch.touches [i], i, x, y);
				break;
			}
		}
	}
}
