using UnityEngine;

/// <summary>
/// 触摸
/// Up to six touches read from the engine once a frame: positions on screen (origin bottom-left),
/// the same in GUI orientation (origin top-left) and a state per slot.
/// </summary>
public class GameTouch
{
	public const byte TS_NULL = 0;
	public const byte TS_BEGAN = 1;
	public const byte TS_MOVED = 2;
	public const byte TS_STAY = 3;
	/// <summary>
	/// Released and not yet taken: a GUI button that takes it sets the slot back to TS_NULL. It
	/// lasts one frame.
	/// </summary>
	public const byte TS_ENDED = 4;
	public const int TOUCH_MAX = 6;

	public static Vector2[] positions = new Vector2[TOUCH_MAX];
	public static Vector2[] convertPositions = new Vector2[TOUCH_MAX];
	public static byte[] touchStates = new byte[TOUCH_MAX];
	internal static GameTouch[] touches = new GameTouch[TOUCH_MAX];

	public static void OnStart ()
	{
		for (int i = 0; i < TOUCH_MAX; i++) {
			touches [i] = new GameTouch ();
			touchStates [i] = TS_NULL;
		}
	}

	public static void OnUpdate ()
	{
		for (int i = 0; i < TOUCH_MAX; i++) {
			if (touchStates [i] == TS_ENDED) {
				touchStates [i] = TS_NULL;
			}
		}
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch (i);
				if (touch.fingerId < TOUCH_MAX) {
					SetTouch (touch.fingerId, touch.position, GetState (touch.phase));
				}
			}
		} else if (Input.GetMouseButtonDown (0)) {
			SetTouch (0, Input.mousePosition, TS_BEGAN);
		} else if (Input.GetMouseButtonUp (0)) {
			SetTouch (0, Input.mousePosition, TS_ENDED);
		} else if (Input.GetMouseButton (0)) {
			SetTouch (0, Input.mousePosition, TS_MOVED);
		}
	}

	private static byte GetState (TouchPhase phase)
	{
		switch (phase) {
		case TouchPhase.Began:
			return TS_BEGAN;
		case TouchPhase.Moved:
			return TS_MOVED;
		case TouchPhase.Stationary:
			return TS_STAY;
		default:
			return TS_ENDED;
		}
	}

	private static void SetTouch (int index, Vector2 position, byte state)
	{
		positions [index] = position;
		convertPositions [index] = new Vector2 (position.x, Screen.height - position.y);
		touchStates [index] = state;
	}
}
