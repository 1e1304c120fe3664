/*
 * Event hub: callers raise the register event so courses can decide whether to start or end, and
 * raise the show event each GUI pass so active courses draw. PlayerPrefs keeps a first-run flag.
 */
using UnityEngine;

/// <summary>
/// Course就是教程本身了
/// </summary>
public class Teach {
    public delegate void RegistTeachHandler(object sender);
    public delegate void ShowTeachHandler(object sender);

    private static bool isTeaching;

    public event RegistTeachHandler registTeachHandler;
    public event ShowTeachHandler showTeachHandler;

    private static byte TEACH_NONE = 0;
    private static byte TEACH_FINISHED = 1;

    public static bool IsFirstTeaching () {
        return PlayerPrefs.GetInt("Teach.IsFirstTeaching") == TEACH_NONE;
    }

    public static bool IsTeaching {
        get { return isTeaching; }
        set { isTeaching = value; }
    }

    public void OnRegistTeachHandler () {
        if (registTeachHandler != null) {
            registTeachHandler(this);
        }
    }

    public void OnShowTeachHandler () {
        if (showTeachHandler != null) {
            showTeachHandler(this);
        }
    }

    /// <summary>
    /// Drops every subscriber, including courses that never started.
    /// </summary>
    public void DestroyHandler() {
        registTeachHandler = null;
        showTeachHandler = null;
    }

    public static void NoobEnd() {
        PlayerPrefs.SetInt("Teach.IsFirstTeaching", TEACH_FINISHED);
    }
}
