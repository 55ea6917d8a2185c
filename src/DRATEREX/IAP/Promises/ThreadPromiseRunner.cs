using System;
using System.Collections;
using DRATEREX.Base;

namespace DRATEREX.IAP.Promises
{
	public class ThreadPromiseRunner
	{
		public static void Execute(ThreadPromise threadPromise)
		{
			StartNextFrame(
				() =>
				{
					// A throwing action rejects the promise as if it had set Error.
					try { threadPromise.Action.Invoke(); } catch (Exception e) { threadPromise.Error = e.Message; }
					
					DPBaseThreadManager.QueueOnMainThread(
						() =>
						{
							if (string.IsNullOrEmpty(threadPromise.Error))
							{
								threadPromise.Resolve();
							}
							else
							{
								threadPromise.Reject(new PromiseException(threadPromise.Error));
							}
						});
				});
		}
		
		public static void Execute<T>(ThreadPromise<T> threadPromise)
		{
			StartNextFrame(
				() =>
				{
					// A throwing action rejects the promise as if it had set Error.
					try { threadPromise.Action.Invoke(); } catch (Exception e) { threadPromise.Error = e.Message; }
					
					DPBaseThreadManager.QueueOnMainThread(
						() =>
						{
							if (string.IsNullOrEmpty(threadPromise.Error))
							{
								threadPromise.Resolve(threadPromise.Result);
							}
							else
							{
								threadPromise.Reject(new PromiseException(threadPromise.Error));
							}
						});
				});
		}

		/// <summary>
		/// The work reports through the promise's fields, which its creator holds only once the
		/// constructor has returned: the worker starts on the next frame.
		/// </summary>
		private static void StartNextFrame(Action work)
		{
			new DPBaseTask(RunNextFrame(work));
		}

		private static IEnumerator RunNextFrame(Action work)
		{
			yield return null;
			DPBaseThreadManager.RunAsync(work);
		}
	}
}
