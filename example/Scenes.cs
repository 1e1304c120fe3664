// The start's scenes: for each scene name that the game loads, the objects it holds, with the
// names, tags and children that the code looks up. Nothing is drawn.
using UnityEngine;

public static class Scenes
{
	public static void Register ()
	{
	}
}
