// The start's prefabs: what the game loads through Resources.Load, each with the project's own
// components and the children that the code looks up. Art is left blank.
using UnityEngine;

public static class Prefabs
{
	public static void Register ()
	{
	}
}
