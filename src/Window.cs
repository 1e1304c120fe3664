using UnityEngine;

/// <summary>
/// 拖动窗口
/// Pager over an Index: one member per page, windowSpace apart. A drag that begins inside range
/// moves the members with the finger; on release the page turns by one when the drag passed
/// validSpace, and otherwise stays.
/// </summary>
public class Window
{
	public delegate void DragWindowHandler (Window window);

	public delegate void ChangeWindowHandler (Window window);

	public DragWindowHandler dragWindowHandler;
	public ChangeWindowHandler changeWindowHandler;
	public Vector2[] members;
	public Vector2[] dragingMembers;

	private Index index;
	private Rect range;
	private Rect dragRange;
	private float windowSpace;
	private float validSpace;
	private WindowListener listener;
	private bool isDraging;
	private float offset;

	public Window (Index index, Rect range, Rect dragRange, float windowSpace, float validSpace, WindowListener listener)
	{
		this.index = index;
		this.range = range;
		this.dragRange = dragRange;
		this.windowSpace = windowSpace;
		this.validSpace = validSpace;
		this.listener = listener;
		members = new Vector2[index.focusLen];
		dragingMembers = new Vector2[index.focusLen];
		SetMembers ();
	}

	public Index Index {
		get { return index; }
	}

	public float WindowSpace {
		get { return windowSpace; }
	}

	private void SetMembers ()
	{
		for (int i = 0; i < members.Length; i++) {
			members [i] = new Vector2 (range.x + (i - index.focus) * windowSpace, range.y);
			dragingMembers [i] = members [i] + new Vector2 (offset, 0);
		}
	}

	/// <summary>
	/// begin and move: where the first touch began and where it is now. Nothing moves unless the
	/// touch began inside range.
	/// </summary>
	public void Update (Vector2 begin, Vector2 move)
	{
		if (!isDraging && GameTouch.touchStates [0] == GameTouch.TS_BEGAN && range.Contains (begin)) {
			isDraging = true;
		}
		if (!isDraging || !dragRange.Contains (move) || GameTouch.touchStates [0] == GameTouch.TS_ENDED) {
			return;
		}
		offset = move.x - begin.x;
		SetMembers ();
		if (dragWindowHandler != null) {
			dragWindowHandler (this);
		}
	}

	/// <summary>
	/// Ends a drag: true when the page turned.
	/// </summary>
	public bool Released ()
	{
		if (!isDraging) {
			return false;
		}
		isDraging = false;
		int turn = Mathf.Abs (offset) < validSpace ? 0 : (offset > 0 ? -1 : 1);
		offset = 0;
		int focus = index.focus;
		if (turn != 0) {
			Next (turn);
		} else {
			SetMembers ();
		}
		bool changed = index.focus != focus;
		if (listener != null) {
			listener.Released (this, !changed);
		}
		return changed;
	}

	/// <summary>
	/// Turns the page by offset (within the index's bounds) and tells the change handler.
	/// </summary>
	public void Next (int offset)
	{
		index.Next (offset);
		if (index.next == index.focus) {
			return;
		}
		if (changeWindowHandler != null) {
			changeWindowHandler (this);
		}
		index.focus = index.next;
		SetMembers ();
	}

	public abstract class WindowListener
	{
		internal abstract void Released (Window window, bool isInvalid);
	}
}
