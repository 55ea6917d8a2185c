/*
 * Runs actions after a delay from code that has no MonoBehaviour of its own. The static Invoke
 * overloads start a coroutine on a host object created on first use and return its enumerator,
 * which is the handle CancelInvoke needs. Every started enumerator is recorded in the static
 * invokes list. Destroying the host cancels everything recorded and resets the instance, so the
 * next call builds a fresh host. DelayRun only builds the wait-then-run enumerator and leaves
 * starting it to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// CPInvokeHelper component contains method Invoke() that works
/// the same way way as MonoBehaviour.Invoke() does.
/// It will be create automatically at first call of CPInvokeHelper.Invoke() and will be destroyed
/// at scene or app quite
/// 
/// Example:
/// Action()
/// {
///		Print("Hello world!");
/// }
///  
/// InvokeHelper.Invoke(Action, 2.0f);
/// 
/// will print Hello world after 2 seconds


/// <summary>
/// Helper class with useful methods. Can use it without MonoBehaviour
/// <remarks>
/// I think its ok to have one more _instance per application
/// Will have one for Cross promotion module and one for game itself
/// </remarks>
/// </summary>
namespace DRATEREX.CrossPromotion
{
    public class CPInvokeHelper : MonoBehaviour
    {
        /// <summary>
        /// Shared by all calls and created together with the host, so it is never null once
        /// Instance has been read.
        /// </summary>
        private static List<IEnumerator> invokes;
        private static CPInvokeHelper _instance;

        private static CPInvokeHelper Instance
        {
            get
            {
                // True on first use and after OnDestroy has cleared the field; the list is
                // replaced too, which drops any old handles.
                if (_instance == null)
                {
                    var hostObject = new GameObject("CPInvokeHelper");
                    _instance = hostObject.AddComponent<CPInvokeHelper>();
                    invokes = new List<IEnumerator>();
                }

                return _instance;
            }
        }


        private void OnDestroy()
        {
            CleanInvokes();
            _instance = null;
        }


        static void CleanInvokes()
        {
            if (invokes != null)
            {
                // Walks backwards because each CancelInvoke removes its entry from this same list;
                // walking forwards would skip every other handle.
                for (int i = invokes.Count - 1; i >= 0; i--)
                {
                    CancelInvoke(invokes[i]);
                }

                invokes.Clear();
            }
        }

        /// <summary>
        /// Invokes the method in the specified time.
        /// </summary>
        /// <returns>The invoke.</returns>
        /// <param name="method">Method.</param>
        /// <param name="waitingTime">Waiting time.</param>
        public static IEnumerator Invoke(Action method, float waitingTime)
        {
            // The returned enumerator is the only handle for cancelling. For a 2-second call,
            // passing it to CancelInvoke before the two seconds pass stops the method from
            // running.
            return Instance.LocalInvoke(method, waitingTime);
        }

        /// <summary>
        /// Invokes the method in the specified time with 1 parameter.
        /// </summary>
        public static IEnumerator Invoke<T>(Action<T> method, T parameter, float waitingTime)
        {
            // The parameter value is fixed when Invoke is called, not when the method finally
            // runs.
            return Instance.LocalInvoke(method, parameter, waitingTime);
        }

        /// <summary>
        /// Invokes the method in the specified time.
        /// </summary>
        /// <returns>The invoke.</returns>
        /// <param name="method">Method.</param>
        /// <param name="waitingTime">Waiting time.</param>
        private IEnumerator LocalInvoke(Action method, float waitingTime)
        {
            // The same enumerator is both started and stored, so the stored object is exactly what
            // StopCoroutine needs later.
            IEnumerator executeMethod = ExecuteMethodAfterSeconds(method, waitingTime);
            StartCoroutine(executeMethod);
            invokes.Add(executeMethod);

            return executeMethod;
        }

        /// <summary>
        /// Invokes the method in the specified time with 1 parameter.
        /// </summary>
        /// <returns>The invoke.</returns>
        /// <param name="method">Method with 1 parameter.</param>
        /// <param name="parameter">Parameter of Method.</param>
        /// <param name="waitingTime">Waiting time.</param>
        private IEnumerator LocalInvoke<T>(Action<T> method, T parameter, float waitingTime)
        {
            IEnumerator executeMethod = ExecuteMethodAfterSeconds(method, parameter, waitingTime);
            StartCoroutine(executeMethod);
            invokes.Add(executeMethod);

            return executeMethod;
        }

        /// <summary>
        /// Executes the method after seconds coroutine.
        /// </summary>
        /// <returns>The method after seconds.</returns>
        /// <param name="method">Method.</param>
        /// <param name="waitingTime">Waiting time in seconds.</param>
        IEnumerator ExecuteMethodAfterSeconds(Action method, float waitingTime)
        {
            // WaitForSeconds follows scaled time, so with Time.timeScale at 0 the method waits
            // until time runs again.
            yield return new WaitForSeconds(waitingTime);
            method();
        }

        /// <summary>
        /// Executes the method after seconds coroutine with 1 parameter
        /// </summary>
        /// <returns>The method after seconds.</returns>
        /// <param name="method">Method.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="waitingTime">Waiting time in seconds.</param>
        IEnumerator ExecuteMethodAfterSeconds<T>(Action<T> method, T parameter, float waitingTime)
        {
            yield return new WaitForSeconds(waitingTime);
            method(parameter);
        }

        /// <summary>
        /// Cancels the specified Invoke.
        /// </summary>
        /// <param name="invoke">Invoke you want to cancel.</param>
        public static void CancelInvoke(IEnumerator invoke)
        {
            Instance.LocalCancelInvoke(invoke);
        }

        /// <summary>
        /// Cancels the specified LocalInvoke.
        /// </summary>
        private void LocalCancelInvoke(IEnumerator invoke)
        {
            // A null handle is ignored; otherwise the coroutine is stopped and removed from the
            // list, so CleanInvokes will not touch it again.
            if (invoke != null)
            {
                StopCoroutine(invoke);
                invokes.Remove(invoke);
            }
        }

        /// <summary>
        /// Executes action with some delay
        /// </summary>
        /// <param name="action"></param>
        /// <param name="delayTime"></param>
        /// <returns></returns>
        public static IEnumerator DelayRun(Action action, float delayTime)
        {
            // Neither started nor tracked here; the caller runs it with its own StartCoroutine and
            // cannot cancel it through CancelInvoke.
            yield return new WaitForSeconds(delayTime);
            action();
        }
    }
}
