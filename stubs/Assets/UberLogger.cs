// Stand-in for UberLogger (logging asset): UberDebug channel logging, the StackTraceIgnore marker, and the kept log that UberLoggerAppWindow writes out.
using System;
using System.Collections.Generic;

namespace UberLogger
{
    /// <summary>
    /// Nothing in this stub reads this marker, so it changes nothing that is logged, whereas
    /// UberLogger leaves frames of marked methods out of the call stacks it records.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class StackTraceIgnore : Attribute
    {
    }

    public enum LogSeverity { Message, Warning, Error }

    public struct LogInfo
    {
        public LogSeverity Severity;
        public string Channel;
        public string Message;
        public DateTime Time;
    }

    // Everything logged through UberDebug in this run, in order.
    public static class Logger
    {
        public static readonly List<LogInfo> Entries = new List<LogInfo>();

        public static void Add(LogSeverity severity, string channel, string message)
        {
            Entries.Add(new LogInfo { Severity = severity, Channel = channel, Message = message, Time = DateTime.Now });
        }
    }
}

public static class UberDebug
{
    private static string Format(string message, object[] par)
    {
        return par != null && par.Length > 0 ? string.Format(message, par) : message;
    }

    [UberLogger.StackTraceIgnore]
    public static void LogChannel(UnityEngine.Object context, string channel, string message, params object[] par)
    {
        string text = Format(message, par);
        UberLogger.Logger.Add(UberLogger.LogSeverity.Message, channel, text);
        UnityEngine.Debug.Log(text, context);
    }

    [UberLogger.StackTraceIgnore]
    public static void LogWarningChannel(UnityEngine.Object context, string channel, string message, params object[] par)
    {
        string text = Format(message, par);
        UberLogger.Logger.Add(UberLogger.LogSeverity.Warning, channel, text);
        UnityEngine.Debug.LogWarning(text, context);
    }

    [UberLogger.StackTraceIgnore]
    public static void LogErrorChannel(UnityEngine.Object context, string channel, string message, params object[] par)
    {
        string text = Format(message, par);
        UberLogger.Logger.Add(UberLogger.LogSeverity.Error, channel, text);
        UnityEngine.Debug.LogError(text, context);
    }
}
