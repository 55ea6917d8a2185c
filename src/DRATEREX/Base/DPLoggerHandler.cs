/*
 * The log handler behind DPLogger's Logger: it hands every message on to the engine's own log handler,
 * taken when the handler is made. DPLogger's Logger decides whether a message is logged at all.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DRATEREX.Base
{
    public class DPLoggerHandler : ILogHandler
    {
        private readonly ILogHandler engineLogHandler = Debug.unityLogger.logHandler;

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            engineLogHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, Object context)
        {
            engineLogHandler.LogException(exception, context);
        }
    }
}
