using System;
using System.Collections.Generic;

namespace DRATEREX.IAP.Promises
{

	// A basic timer API which relies on the .Update method being called, instead
	// of being based off of the system DateTime. This ensures it works independently
	// of DateTime, and basically just keeps a sum of all the deltaTimes passed in
	// since the PromiseTimer was created.

	class PredicateWait
	{
		public Func<TimeData, bool> predicate;
		public float                timeStarted;
		public IPendingPromise      pendingPromise;
		public TimeData	            timeData;
	}

	public class PromiseTimer : IPromiseTimer
	{
		float                   curTime         = 0;
		List<PredicateWait>     waiting         = new List<PredicateWait>();

		public IPromise WaitFor(float seconds)
		{
			return WaitUntil(
					(TimeData t) => {
						return t.elapsedTime >= seconds;
					}
				);
		}

		public IPromise WaitWhile(Func<TimeData, bool> predicate)
		{
			return WaitUntil(
					(TimeData t) => {
						return !predicate(t);
					}
				);
		}

		public IPromise WaitUntil(Func<TimeData, bool> predicate)
		{
			var promise     = new Promise();
			var wait        = new PredicateWait
			{
				timeStarted  = curTime,
				pendingPromise  = promise,
				timeData = new TimeData(),
				predicate   = predicate
			};

			waiting.Add(wait);

			return promise;
		}

		public void Update(float deltaTime)
		{
			curTime += deltaTime;

			for (int i = 0; i < waiting.Count; )
			{
				var currentWait = waiting[i];
				var timeElapsed = curTime - currentWait.timeStarted;
				currentWait.timeData.deltaTime = timeElapsed - currentWait.timeData.elapsedTime;
				currentWait.timeData.elapsedTime = timeElapsed;

				bool result;
				try
				{
					result      = currentWait.predicate(currentWait.timeData);
				}
				catch(Exception ex)
				{
					currentWait.pendingPromise.Reject(ex);
					waiting.RemoveAt(i);

					continue;
				}

				if (result == true)
				{
					currentWait.pendingPromise.Resolve();
					waiting.RemoveAt(i);
				}
				else
				{
					++i;
				}
			}
		}
	}
}
