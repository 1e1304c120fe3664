using UnityEngine;

/// <summary>
/// 曲线摇摆
/// </summary>
public class CurveRocker
{
	/// <summary>
	/// Bends a curve beam against the hand's movement: the middle point leans up to range away
	/// from the move and the tail follows twice as far, more slowly; both ease back when the hand
	/// stops.
	/// </summary>
	public class Hand
	{
		private float range;
		private float speed;
		private float target;
		private float step;
		private float valueMiddle;
		private float valueTail;

		public Hand (float range, float speed)
		{
			this.range = range;
			this.speed = speed;
		}

		public float ValueMiddle {
			get { return valueMiddle; }
		}

		public float ValueTail {
			get { return valueTail; }
		}

		public void SetCurveRock (int direction, float step)
		{
			target = -direction * range;
			this.step = step * speed;
		}

		public void Update ()
		{
			valueMiddle = Mathf.MoveTowards (valueMiddle, target, step);
			valueTail = Mathf.MoveTowards (valueTail, 2 * target, step * 0.6f);
		}
	}
}
