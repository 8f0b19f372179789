/*
 * Logs a tagged, tilde-separated event line with real time, only in multiplayer.
 */
using UnityEngine;

public static class MPLog
{
    public static void LogFrameEvent(string eventData)
    {
        if (CommandLineArgs.IsMultiplayer)
        {
            Debug.LogFormat("[MPLOG]~[{0}]~[{1}]", eventData, Time.realtimeSinceStartup);
        }
    }
}
