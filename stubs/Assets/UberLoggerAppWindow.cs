// Stand-in for UberLoggerAppWindow (UberLogger's in-game log window) with the game's additions: LoggingWindowIsActive, WriteDebugLogToFile, GetSystemInfo. Nothing is drawn.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class UberLoggerAppWindow : MonoBehaviour
{
    public bool LoggingWindowIsActive;

    public static string LogFileName = "DebugLog.txt";

    // Writes the kept log (with the system info header) to the persistent data folder; returns the file path.
    public string WriteDebugLogToFile()
    {
        var text = new StringBuilder();
        text.Append(GetSystemInfo());
        foreach (var entry in UberLogger.Logger.Entries)
            text.Append(entry.Time.ToString("HH:mm:ss")).Append(" [").Append(entry.Severity).Append("] [")
                .Append(entry.Channel).Append("] ").Append(entry.Message).Append('\n');
        string path = Path.Combine(Application.persistentDataPath ?? "", LogFileName);
        File.WriteAllText(path, text.ToString());
        return path;
    }

    public static string GetSystemInfo()
    {
        return "\n--- System info ---\n"
            + "OS: " + SystemInfo.operatingSystem + "\n"
            + "CPU: " + SystemInfo.processorType + " x" + SystemInfo.processorCount + "\n"
            + "RAM: " + SystemInfo.systemMemorySize + " MB\n"
            + "GPU: " + SystemInfo.graphicsDeviceName + " (" + SystemInfo.graphicsMemorySize + " MB)\n"
            + "Date: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "\n";
    }
}
