/*
 * Routes logging through one static UnityEngine.Logger built around a
 * DRATEREX.Base.DPLoggerHandler, so callers use static methods instead of holding a logger. Each
 * method passes its arguments unchanged to the matching Logger overload, and one flag switches
 * output for all of them.
 */
using UnityEngine;

/// <summary>
/// This static class instantiates a custom DPLoggerHandler as the ILogHanlder for an ILogger. <br/>
/// Requests on making Logs be made by calling methods on this class.
/// </summary>
public static class DPLogger
{
    /// <summary>
    /// Created once when the class is first used; every method below shares this instance, so its
    /// handler receives all output.
    /// </summary>
    private static Logger logger = new Logger(new DRATEREX.Base.DPLoggerHandler());

    public static bool IsEnabled
    {
        get
        {
            return logger.logEnabled;
        }
    }

    #region Method Overrides for Logger class
    /// <summary>
    /// Sets Logger.logEnabled; while it is false the Logger calls below produce no output, so this
    /// one switch silences every method here.
    /// </summary>
    public static void Enabled(bool isEnable)
    {
        logger.logEnabled = isEnable;
    }

    public static void Log(object message)
    {
        logger.Log(message);
    }

    /// <summary>
    /// Overloads that take a tag but no LogType log at LogType.Log.
    /// </summary>
    public static void Log(string tag, object message)
    {
        logger.Log(tag, message);
    }

    public static void Log(LogType logType, object message)
    {
        logger.Log(logType, message);
    }

    public static void Log(string tag, object message, Object context)
    {
        logger.Log(tag, message, context);
    }

    public static void Log(LogType logType, string tag, object message)
    {
        logger.Log(logType, tag, message);
    }

    public static void Log(LogType logType, object message, Object context)
    {
        logger.Log(logType, message, context);
    }

    public static void Log(LogType logType, string tag, object message, Object context)
    {
        logger.Log(logType, tag, message, context);
    }

    public static void LogError(string tag, object message)
    {
        logger.LogError(tag, message);
    }

    public static void LogError(string tag, object message, Object context)
    {
        logger.LogError(tag, message, context);
    }

    public static void LogException(System.Exception exception)
    {
        logger.LogException(exception);
    }

    public static void LogException(System.Exception exception, Object context)
    {
        logger.LogException(exception, context);
    }

    public static void LogWarning(string tag, object message)
    {
        logger.LogWarning(tag, message);
    }

    public static void LogWarning(string tag, object message, Object context)
    {
        logger.LogWarning(tag, message, context);
    }
    #endregion
}
