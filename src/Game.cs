/*
 * Holds the current game mode in a static field shared by all code; IsChallengeMode is the check
 * other classes use to branch on it.
 */
using UnityEngine;

public class Game
{
    public enum GameModeEnum
    {
        StoryMode,      //剧情模式
        ChallengeMode   //挑战模式
    }

    private static GameModeEnum gameMode;

	public Game()
	{
	}

    public static GameModeEnum GameMode
    {
        get{
            return gameMode;
        }
        set{
            gameMode = value;
        }
    }

    public static bool IsChallengeMode
    {
        get{
            return gameMode == GameModeEnum.ChallengeMode;
        }
    }
}
