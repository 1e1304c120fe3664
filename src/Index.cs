/*
 * Tracks two things for a caller: an integer focus held inside the range focusMin..focusMax, and a
 * float timer that moves between 0 and timeMax in the direction set by the direction flag. A frame
 * loop calls ToChange, ToMin or ToMax with a step. Any pending waitTime is used up first, and the
 * timer is clamped when it reaches its end. Some timer values also serve as states: -1 is idle, 0
 * is felt and timeMax is busy. A separate ping-pong timer follows Unity's game clock.
 */
using System;
using UnityEngine;

public class Index
{
	public const byte FIRST = 0;
	public const byte SECOND = 1;
	public const byte THIRD = 2;
	public const byte Fourth = 3;
	public const byte Fifth = 4;
	public const byte Sixth = 5;
	
	public int focus;//聚焦图片
	public int next;//下一个

	//var数值
	public int focusMin;//最小
	public int focusMax;//最大
	public int focusLen;//数量

	public bool direction;//方向
	public float time;//时间
	public float timeMax;//时间上限
	private float waitTime;//等待
	private bool isLast = false;//是否是最后一个项
	private float ppTime;
	private float ppTimeMax;

	public Index (int focusLen)
	{
		this.focusLen = focusLen;
		focus = 0;
		focusMin = 0;
		focusMax = focusLen - 1;
	}

	public Index (int focusMin, int focusMax)
	{
		focus = 0;
		this.focusMin = focusMin;
		this.focusMax = focusMax;
		// The range is inclusive, so focusMin 2 and focusMax 5 give focusLen 4.
		focusLen = focusMax - focusMin + 1;
	}

	public Index (int focus, int focusMin, int focusMax)
	{
		this.focus = focus;
		this.focusMin = focusMin;
		this.focusMax = focusMax;
		focusLen = focusMax - focusMin + 1;
	}

	public Index (int focus, int focusMin, int focusMax, float time, float timeMax)
	{
		this.focus = focus;
		// This is the only constructor that seeds next from focus; in the others next starts at 0.
		this.next = focus;
		this.focusMin = focusMin;
		this.focusMax = focusMax;
		focusLen = focusMax - focusMin + 1;
		this.time = time;
		this.timeMax = timeMax;
		// The timer heads toward timeMax when it starts below it, and toward 0 otherwise; time 0
		// with timeMax 1 gives direction true.
		direction = time < timeMax;
	}

	public Index (int focus, int focusMin, int focusMax, float time, float timeMax, bool direction)
	{
		this.focus = focus;
		this.focusMin = focusMin;
		this.focusMax = focusMax;
		focusLen = focusMax - focusMin + 1;
		this.time = time;
		this.timeMax = timeMax;
		this.direction = direction;
	}

	public Index (float timeMax)
	{
		// focus -1 lies outside the default range 0..0 until SetIndex, Add or Sub clamps it back
		// in.
		focus = -1;
		// time -1 is the idle marker that IsIdle tests.
		time = -1;
		this.timeMax = timeMax;
		direction = false;
	}

	public Index (float time, float timeMax)
	{
		focus = -1;
		this.time = time;
		this.timeMax = timeMax;
		direction = time < timeMax;
	}

	public Index (float time, float timeMax, float waitTime)
	{
		focus = -1;
		this.time = time;
		this.timeMax = timeMax;
		direction = time < timeMax;
		this.waitTime = waitTime;
	}

	public Index (float time, float timeMax, bool isLast)
	{
		focus = -1;
		this.time = time;
		this.timeMax = timeMax;
		direction = time < timeMax;
		this.isLast = isLast;
	}

	public Index (float time, float timeMax, int len)
	{
		focus = -1;
		focusLen = len;
		focusMin = 0;
		// len 4 gives the range 0..3.
		focusMax = len - 1;
		
		this.time = time;
		this.timeMax = timeMax;
		direction = false;
	}

	public Index (float time, float timeMax, float ppTime, float ppTimeMax)
	{
		focus = -1;
		this.time = time;
		this.timeMax = timeMax;
		
		this.ppTime = ppTime;
		this.ppTimeMax = ppTimeMax;
		direction = false;
	}

	public bool IsFocus (int index)
	{
		return focus == index;
	}

	/// <summary>
	/// Whether a focus is set: a timer-only index starts with focus -1, and focus 0 clears it.
	/// </summary>
	public bool IsFocus ()
	{
		return focus != 0;
	}

	public void Feel ()
	{
		time = 0;
	}

	public bool IsFeel ()
	{
		return time == 0;
	}

	public void Idle ()
	{
		time = -1;
	}

	public bool IsIdle ()
	{
		return time == -1;
	}

	public void Busy ()
	{
		time = timeMax;
	}

	public bool IsBusy ()
	{
		return time == timeMax;
	}
	
	public bool IsBusy (int focus)
	{
		return time == timeMax && this.focus == focus;
	}

	public bool IsLack ()
	{
		return time <= 0;
	}

	public float LackTime ()
	{
		// This is the fraction of the timer filled: time 0.25 with timeMax 1 gives 0.25, and
		// SurplusTime returns 1 minus that, 0.75.
		return time / timeMax;
	}

	public float SurplusTime ()
	{
		return (timeMax - time) / timeMax;
	}

	public void PingPongTime ()
	{
		// Mathf.PingPong bounces Time.time between 0 and ppTimeMax, so calling this every frame
		// makes PPLackTime sweep from 0 to 1 and back.
		ppTime = Mathf.PingPong (Time.time, ppTimeMax);
	}

	public float PPLackTime ()
	{
		return ppTime / ppTimeMax;
	}

	public float PpTime {
		get{ return ppTime; }
		set{ ppTime = value; }
	}

	public void ToChange (float speed)
	{
		if (direction) {
			ToMax (speed);
		} else {
			ToMin (speed);
		}
	}

	/// <summary>
	/// Each direction gets its own step size, for example a fast fill and a slow drain.
	/// </summary>
	public void ToChange (float toMin, float toMax)
	{
		if (direction) {
			ToMax (toMax);
		} else {
			ToMin (toMin);
		}
	}

	public void Wait (float waitTime)
	{
		this.waitTime = waitTime;
	}

	public void ToMin (float offset)
	{
		// A delay from Wait or from the constructor is spent first, and the call that spends it
		// does not move the timer. With waitTime 0.1 and step 0.3, waitTime drops to -0.2 and time
		// stays where it was.
		if (waitTime > 0) {
			waitTime -= offset;
			return;
		}
		
		if (time == 0) {
			return;
		}

		// Overshoot is clamped: time 0.2 minus step 0.5 ends at exactly 0, so IsFeel and IsEnd can
		// test it with ==.
		time -= offset;
		if (time < 0) {
			time = 0;
		}
	}

	public void ToMax (float offset)
	{
		if (waitTime > 0) {
			waitTime -= offset;
			return;
		}

		if (time == timeMax) {
			return;
		}

		// This mirrors ToMin: time 0.9 plus step 0.5 with timeMax 1 ends at exactly 1, so IsBusy
		// matches.
		time += offset;
		if (time > timeMax) {
			time = timeMax;
		}
	}

	public void SetLastDirection (bool direction)
	{
		this.direction = direction;
		isLast = true;
	}

	public void SetDirection (bool direction)
	{
		this.direction = direction;
	}

	public void SetLast ()
	{
		isLast = true;
	}

	public bool IsLast {
		get{ return isLast; }
		set{ isLast = value; }
	}

	/// <summary>
	/// This is true only after SetLast or SetLastDirection, once the timer sits exactly on the end
	/// its direction heads to. It stays true until End clears the flag.
	/// </summary>
	public bool IsEnd ()
	{
		if (!isLast) {
			return false;
		}
		if (direction) {
			return time == timeMax;
		}
		return time == 0;
	}

	public void End ()
	{
		isLast = false;
	}
	
	public void SetIndex (int index)
	{
		focus = Mathf.Clamp (index, focusMin, focusMax);
	}

	public void Next (int offset)
	{
		// next moves separately from focus but is clamped to the same range.
		next = Mathf.Clamp (next + offset, focusMin, focusMax);
	}

	public void Add ()
	{
		focus = Mathf.Clamp (focus + 1, focusMin, focusMax);
	}

	public void Sub ()
	{
		focus = Mathf.Clamp (focus - 1, focusMin, focusMax);
	}
}
