/*
 * Plays a sprite-sheet animation by moving the texture offset over a grid of cols by rows cells.
 * The frame order comes from frames, or from every cell in order when frames is empty, and the
 * delays cycle. After startTime it advances one frame whenever the current delay runs out. A
 * looping slide wraps and counts loops; a non-looping one deactivates on its last frame, and
 * OnDisable rewinds it for the next enable.
 */
using UnityEngine;

public class Slide : MonoBehaviour
{
	public int cols;
	public int rows;
	public bool loop = false;
	public int[] frames;
	public float[] delays;
	public bool randomStart = false;
	public float startTime = 0;
	private int index = 0;
	private int frame;
	private int frameCount;
	private int loopCount;
	private float delay;
	private float offcol;
	private float offrow;
	private Vector2 offset = new Vector2();
	private Vector2 offsetTemp = new Vector2();
	private float waitClock = 0;
	
	void Awake()
	{
		// Each cell is 1/cols by 1/rows of the texture, for example cols 4 and rows 2 give a scale
		// of 0.25 by 0.5.
		offcol = 1.0f / cols;
		offrow = 1.0f / rows;
		
		renderer.material.SetTextureScale("_MainTex", new Vector2(offcol, offrow));
		
		if (HasFrameSort())
		{
			frameCount = frames.Length;
		}
		else
		{
			frameCount = cols * rows;
		}
	}
	
	void OnEnable()
	{
		waitClock = startTime;
	}

	void  OnDisable()
	{
		// Abs keeps the start index non-negative, since Random.seed may be negative.
		index = randomStart ? Mathf.Abs(Random.seed % frameCount) : 0;
		UpdateFrame();
	}
	
	void FixedUpdate()
	{
		if (waitClock > 0)
		{
			waitClock -= Time.deltaTime;
			return;
		}

		// delay begins at 0, so the first step after the wait advances at once.
		if (UpdateDelay())
		{
			if (IsFrameEnd())
			{
				FrameEnd();
				return;
			}
			DoIndex();
			UpdateFrame();
		}
	}
	
	private bool UpdateDelay()
	{
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return false;
		}
		return true;
	}
	
	private float GetDelay(int frame)
	{
		// Delays are indexed by frame number and wrap, so with 3 delays frame 5 uses delays[2].
		return delays[frame % delays.Length];
	}
	
	private void UpdateFrame()
	{
		frame = GetFrame(index);
		delay = GetDelay(frame);
		offset = GetOffset();
		
		renderer.material.SetTextureOffset("_MainTex", offset);
	}

	public void Replay()
	{
		index = 0;
		UpdateFrame();
	}
	
	private void DoIndex()
	{
		if (loop)
		{
			// Counts a loop whenever the index leaves 0, including the very first pass.
			if (index == 0)
			{
				loopCount ++;
			}
			// Wraps, for example with 8 frames index 7 becomes 0.
			index = ++ index % frameCount;
		}
		else
		{
			// Without loop the index stops at the last frame.
			index = Mathf.Clamp(++ index, 0, frameCount - 1);
		}
	}
	
	private Vector2 GetOffset()
	{
		int col = GetCol(frame);
		int row = GetRow(frame);
		// Frame 5 with cols 4 gives column 1 and row 1, so the offset is (0.25, 0.5) with cells of
		// 0.25 by 0.5.
		offsetTemp.x = offcol * col;
		offsetTemp.y = offrow * row;
		return offsetTemp;
	}
	
	private int GetCol(int frame)
	{
		return frame % cols;
	}
	
	private int GetRow(int frame)
	{
		return frame / cols;
	}
	
	private int GetFrame(int index)
	{
		if (!HasFrameSort())
		{
			return index;
		}
		return frames[index];
	}
	
	private bool HasFrameSort()
	{
		return !(frames == null || frames.Length == 0);
	}
	
	private bool IsFrameEnd()
	{
		// This is checked before advancing, so the last frame stays shown for its full delay
		// before the slide deactivates.
		return !loop && index == frameCount - 1;
	}
	
	private void FrameEnd()
	{
		gameObject.SetActiveRecursively(false);
	}
}
