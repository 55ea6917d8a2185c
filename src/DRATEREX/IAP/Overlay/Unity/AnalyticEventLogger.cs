/*
 * Sends analytics events to Flurry through DPAnalytics. When the IAP logger is enabled, it also
 * logs the event name and each parameter on its own line.
 */
using System.Collections.Generic;
using System.Text;
using DRATEREX.Base;

namespace DRATEREX.IAP.Overlay.Unity
{
	public class AnalyticEventLogger : IAnalyticEventLogger
	{
		public void LogEvent(string name, Dictionary<string, string> parameters)
		{
			DPAnalytics.LogEventFlurry(name, parameters);
			DebugLog(name, parameters);
		}

		private Dictionary<string, object> GetUnityAnalyticsParemeters(Dictionary<string, string> param)
		{
			var resultParam = new Dictionary<string, object>();

			foreach (var paramItem in param)
			{
				resultParam.Add(paramItem.Key, paramItem.Value);
			}

			return resultParam;
		}

		private void DebugLog(string name, Dictionary<string, string> parameters)
		{
			// The message is only built when logging is enabled.
			if (IAP.Logger.Enabled)
			{
				var sb = new StringBuilder();
				sb.Append("Analytic logged event named " + name + " with following parameters :");
				
				foreach (var param in parameters)
				{
					sb.Append("\n" + param.Key + " : " + param.Value);
				}

				IAP.Logger.Log(sb.ToString());
			}
		}
	}
}
