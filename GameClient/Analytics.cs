using UnityEngine;

/// <summary>
/// Event tracking in category / action / label / value form. The project has no analytics
/// service for these events, so each one is written to the log.
/// </summary>
public static class Analytics
{
    public static void LogEvent(string category, string action, string label, int value)
    {
        Debug.Log(string.Format("[Analytics] {0} | {1} | {2} | {3}", category, action, label, value));
    }
}
