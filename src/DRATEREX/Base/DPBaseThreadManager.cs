/*
 * Runs work on a worker thread and hands results back to the main thread. QueueOnMainThread queues an
 * action that the manager's Update, on a hidden object kept across scenes, runs on the main thread. Work
 * that throws is not lost: its exception is queued back and logged on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace DRATEREX.Base
{
    public class DPBaseThreadManager : MonoBehaviour
    {
        private static DPBaseThreadManager instance;
        private static readonly Queue<Action> mainThreadActions = new Queue<Action>();

        public static void RunAsync(Action action)
        {
            if (instance == null)
            {
                GameObject newGameObject = new GameObject(typeof(DPBaseThreadManager).Name);
                instance = newGameObject.AddComponent<DPBaseThreadManager>();
                DontDestroyOnLoad(newGameObject);
            }

            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    QueueOnMainThread(() => Debug.LogException(exception));
                }
            });
        }

        public static void QueueOnMainThread(Action action)
        {
            lock (mainThreadActions)
            {
                mainThreadActions.Enqueue(action);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (mainThreadActions)
                {
                    if (mainThreadActions.Count == 0)
                    {
                        break;
                    }
                    action = mainThreadActions.Dequeue();
                }
                action();
            }
        }
    }
}
