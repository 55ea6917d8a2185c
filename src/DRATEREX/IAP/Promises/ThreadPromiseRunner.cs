using DRATEREX.Base;

namespace DRATEREX.IAP.Promises
{
	public class ThreadPromiseRunner
	{
		public static void Execute(ThreadPromise threadPromise)
		{
			DPBaseThreadManager.RunAsync(
				() =>
				{
					threadPromise.Action.Invoke();
					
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
			DPBaseThreadManager.RunAsync(
				() =>
				{
					threadPromise.Action.Invoke();
					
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
	}
}
