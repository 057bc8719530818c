/*
 * Wraps UberDebug logging so that each message carries the context object's name and its debug
 * type. Outside the editor it also adds the active scene path, the frame number and a local
 * timestamp. The debug type's name is used as the log channel. Performance events and debug-log
 * file writing are forwarded to other singletons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Receives information about a debug point and can format this into message.
/// </summary>

public static class CustomDebug {

    const bool USE_UBER_LOGGER = true;

    /// <summary>
    /// The editor form is short; builds add scene path, frame count and a dd/MM/yyyy HH:mm:ss local
    /// time, then log on the channel named after debugType.
    /// </summary>
    [UberLogger.StackTraceIgnore]
    public static void Log(string message, DebugType debugType = DebugType.Temp, UnityEngine.Object obj = null) {
        string debugMessage = "";

        //debug logs are efficient in the editor to inspect easier
        if (Application.isEditor) {
            debugMessage = string.Format("{0} [{1}] [{2}]", message, obj?.name, debugType);
        } else {
            debugMessage = string.Format("{0} [{1}] [{2}] [{3}] [Frame {4}] [{5}]", message, obj?.name, debugType, SceneManager.GetActiveScene().path, Time.frameCount, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
        }
        
        UberDebug.LogChannel(obj, debugType.ToString(), debugMessage);
    }

    /// <summary>
    /// Forwards only when a PerformanceLogger instance exists and has logging turned on; otherwise
    /// the event is dropped.
    /// </summary>
    public static void ReportEvent(PerformanceEventType type) {
        if (PerformanceLogger.Instance && PerformanceLogger.Instance.UsePerformanceLogger) {
            PerformanceLogger.Instance.ReportEvent(type);
        }

    }
    /// <summary>
    /// Same formatting as Log, sent on the warning channel.
    /// </summary>
    [UberLogger.StackTraceIgnore]
    public static void LogWarning(string message, DebugType debugType = DebugType.Temp, UnityEngine.Object obj = null) {
        string s = "";

        if (Application.isEditor) {
            s = string.Format("{0} [{1}] [{2}]", message, obj?.name, debugType);
        } else {
            s = string.Format("{0} [{1}] [{2}] [{3}] [Frame {4}] [{5}]", message, obj?.name, debugType, SceneManager.GetActiveScene().path, Time.frameCount, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
        }
        
        UberDebug.LogWarningChannel(obj, debugType.ToString(), s);
    }

    /// <summary>
    /// Same formatting as Log, sent on the error channel.
    /// </summary>
    [UberLogger.StackTraceIgnore]
    public static void LogError(string message, DebugType debugType = DebugType.Temp, UnityEngine.Object obj = null) {
        string s = "";

        if (Application.isEditor) {
            s = string.Format("{0} [{1}] [{2}]", message, obj?.name, debugType);
        } else {
            s = string.Format("{0} [{1}] [{2}] [{3}] [Frame {4}] [{5}]", message, obj?.name, debugType, SceneManager.GetActiveScene().path, Time.frameCount, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
        }
        
        UberDebug.LogErrorChannel(obj, debugType.ToString(), s);
    }


    #region newer temporary debug

    /// <summary>
    /// Reaches the logger through the player manager singleton, so that instance and its menu
    /// manager must exist.
    /// </summary>
    public static void WriteDebugLogToFile() {
        Player_Manager.Instance.Common.MenuManager.UberLogger.WriteDebugLogToFile();


    }
    #endregion
}
