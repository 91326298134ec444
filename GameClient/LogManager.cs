/*
 * Collects Unity log messages. Each message is kept as a LogData in Logs and appended as a
 * colored, time-stamped line to ConsoleLogs, which is trimmed from the front to stay near 15000
 * characters. OnLogUpdated fires after every append and after ClearLog.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LogManager : MonoBehaviour
{
    #region Static

    public static List<LogData> Logs = new List<LogData>();
    public static StringBuilder ConsoleLogs = new StringBuilder();

    public static event Action OnLogUpdated;

    /// <summary>
    /// Replaces only the console text; the entries in Logs are kept.
    /// </summary>
    public static void ClearLog()
    {
        ConsoleLogs = new StringBuilder();

        if (OnLogUpdated != null)
        {
            OnLogUpdated();
        }
    }

    #endregion

    private void OnLogReceived(string condition, string stacktrace, LogType type)
    {
        Logs.Add(new LogData(condition, stacktrace, type));

        string logOutput = string.Empty;
        // Assert, Error, Exception and Warning each get their own rich-text color for the type
        // name, and all other types are white.
        switch (type)
        {
            case LogType.Assert:
                logOutput = string.Format("{0} : <color=aqua>{1}</color> : {2}", DateTime.Now.ToShortTimeString(), type.ToString(), condition);
                break;
            case LogType.Error:
                logOutput = string.Format("{0} : <color=magenta>{1}</color> : {2}", DateTime.Now.ToShortTimeString(), type.ToString(), condition);
                break;
            case LogType.Exception:
                logOutput = string.Format("{0} : <color=red>{1}</color> : {2}", DateTime.Now.ToShortTimeString(), type.ToString(), condition);
                break;
            case LogType.Warning:
                logOutput = string.Format("{0} : <color=orange>{1}</color> : {2}", DateTime.Now.ToShortTimeString(), type.ToString(), condition);
                break;
            default:
                logOutput = string.Format("{0} : <color=white>{1}</color> : {2}", DateTime.Now.ToShortTimeString(), type.ToString(), condition);
                break;
        }

        // cap logs at a certain length
        if (ConsoleLogs.Length + logOutput.Length >= 15000)
        {
            // Leading lines are dropped only while the excess stays positive after subtracting
            // them, so the line that would cover the remainder is kept. For example, an excess of
            // 100 with lines of 60 and 80 characters drops only the 60-character line. Newline
            // characters are not counted.
            string[] lines = ConsoleLogs.ToString().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            var removedLength = ConsoleLogs.Length + logOutput.Length - 15000;
            var removedCount = 0;

            while (removedLength > 0 && removedCount < lines.Length - 1)
            {
                removedLength -= lines[removedCount].Length;
                if (removedLength > 0)
                {
                    removedCount++;
                }
            }

            // ConsoleLogs always ends with a newline, so the last split element is empty. The join
            // leaves it out, and AppendLine restores the separator before the new line is added.
            // The loop's Length - 1 bound keeps that element out of the count as well.
            ConsoleLogs = new StringBuilder(string.Join(Environment.NewLine, lines, removedCount, lines.Length - (removedCount + 1)));
            ConsoleLogs.AppendLine();
        }

        ConsoleLogs.AppendLine(logOutput);

        if (OnLogUpdated != null)
        {
            OnLogUpdated();
        }
    }

    private void Start()
    {
        // Messages logged before this component starts are not captured.
        Application.logMessageReceived += OnLogReceived;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= OnLogReceived;
    }
}

public class LogData
{
    public string Condition;
    public string StackTrace;
    public LogType Type;

    public LogData(string condition, string stacktrace, LogType type)
    {
        Condition = condition;
        StackTrace = stacktrace;
        Type = type;
    }
}
