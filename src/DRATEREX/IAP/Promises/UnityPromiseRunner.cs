/*
 * Runs a promise's coroutine as a base-library task and settles the promise when the coroutine
 * ends. The promise resolves when Error is null or empty and otherwise rejects with a
 * PromiseException carrying the error text; the generic form resolves with Result.
 */
using System.Collections;
using DRATEREX.Base;

namespace DRATEREX.IAP.Promises
{
	public static class UnityPromiseRunner
	{
		public static DPBaseTask Execute(UnityPromise unityPromise, bool autostart = true)
		{
			return new DPBaseTask(PromiseCoroutine(unityPromise), autostart);
		}

		private static IEnumerator PromiseCoroutine(UnityPromise unityPromise)
		{
			// Yielding the nested coroutine waits for it to finish before Error is read.
			yield return unityPromise.Coroutine;

			if (string.IsNullOrEmpty(unityPromise.Error))
			{
				unityPromise.Resolve();
			}
			else
			{
				unityPromise.Reject(new PromiseException(unityPromise.Error));
			}
		}
		
		public static DPBaseTask Execute<T>(UnityPromise<T> unityPromise, bool autostart = true)
		{
			return new DPBaseTask(PromiseCoroutine(unityPromise), autostart);
		}

		private static IEnumerator PromiseCoroutine<T>(UnityPromise<T> unityPromise)
		{
			yield return null; // Have to make sure that all coroutine in  IEnumerator<T> Coroutine executed before check the error.
			yield return unityPromise.Coroutine;
			
			// Error and Result are read only after the coroutine has finished, so the coroutine
			// must set them before it ends.
			if (string.IsNullOrEmpty(unityPromise.Error))
			{
				unityPromise.Resolve(unityPromise.Result);
			}
			else
			{
				unityPromise.Reject(new PromiseException(unityPromise.Error));
			}
		}
	}
}
