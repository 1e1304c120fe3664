/*
 * Tests the touch layer directly, without a scripted run: GameTouch's per-frame state for one
 * finger, and Window's page turns driven by touch states set by hand. The assembly attribute makes
 * all tests run one at a time, because they share static state such as EngineHost's folders and
 * GameTouch's arrays.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class TouchTests
{
	[Fact]
	public void GameTouchKeepsAReleaseForOneFrameInGuiOrientation ()
	{
		GameTouch.OnStart ();
		Input.Press (0, new Vector2 (100, 1000));
		GameTouch.OnUpdate ();
		Assert.Equal (GameTouch.TS_BEGAN, GameTouch.touchStates [0]);
		// The y value is flipped to the GUI orientation, measured from the top, so a press 1000
		// from the bottom reads Screen.height - 1000.
		Assert.Equal (new Vector2 (100, Screen.height - 1000), GameTouch.convertPositions [0]);

		EngineHost.Frame ();
		Input.Release (0);
		GameTouch.OnUpdate ();
		Assert.Equal (GameTouch.TS_ENDED, GameTouch.touchStates [0]);
		EngineHost.Frame ();
		GameTouch.OnUpdate ();
		Assert.Equal (GameTouch.TS_NULL, GameTouch.touchStates [0]);
	}

	private static bool Drag (Window window, float fromX, float toX)
	{
		Vector2 begin = new Vector2 (fromX, 500);
		// The helper writes GameTouch's state itself instead of pressing Input, so Window sees a
		// begin and a move without GameTouch.OnUpdate.
		GameTouch.touchStates [0] = GameTouch.TS_BEGAN;
		window.Update (begin, begin);
		GameTouch.touchStates [0] = GameTouch.TS_MOVED;
		window.Update (begin, new Vector2 (toX, 500));
		return window.Released ();
	}

	[Fact]
	public void WindowTurnsOnePageOnlyWhenAReleasedDragPassedItsValidSpace ()
	{
		Index index = new Index (0, 0, 2, 0, 0.3f);
		Window window = new Window (index, new Rect (0, 150, 720, 850), new Rect (0, 150, 720, 850), 740, 600, null);
		int changes = 0;
		window.changeWindowHandler += w => changes++;

		// A 500 px drag does not turn a page but a 650 px one does, so the valid space lies
		// between the two; leftward drags advance, and at the first page a further drag back turns
		// nothing.
		Assert.False (Drag (window, 700, 200));
		Assert.Equal (0, index.focus);

		Assert.True (Drag (window, 700, 50));
		Assert.Equal (1, index.focus);
		Assert.Equal (1, changes);

		Assert.True (Drag (window, 20, 700));
		Assert.Equal (0, index.focus);
		Assert.False (Drag (window, 20, 700));
		Assert.Equal (0, index.focus);
	}
}
