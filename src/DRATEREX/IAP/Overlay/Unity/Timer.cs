/*
 * Schedules delayed callbacks as base-library tasks keyed by integer handles, so callers can
 * cancel a wait through Stop. WaitSeconds issues the next id from a counter and stores the running
 * task; Stop halts the task and forgets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRATEREX.Base;
using JetBrains.Annotations;
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    [UsedImplicitly]
    public class Timer : ITimer
    {
        /// <summary>
        /// The first id returned is int.MinValue + 1. When the counter reaches int.MaxValue it
        /// wraps to int.MinValue, and that value is returned.
        /// </summary>
        private int _counter = int.MinValue;
        private readonly Dictionary<int, DPBaseTask> _tasks = new Dictionary<int, DPBaseTask>();
        
        public int WaitSeconds(float seconds, Action onTimeOver)
        {
            _counter++;
            if (_counter == int.MaxValue)
            {
                _counter = int.MinValue;
            }
            
            // Entries stay in the dictionary after their callback fires; only Stop removes them.
            _tasks.Add(_counter, new DPBaseTask(Wait(seconds, onTimeOver), true));

            return _counter;
        }
        
        private static IEnumerator Wait(float seconds, Action onTimeOver)
        {
            yield return new WaitForSeconds(seconds);
            onTimeOver.Invoke();
        }

        public void Stop(int id)
        {
            // Ids that are unknown or already stopped are ignored.
            if (_tasks.ContainsKey(id))
            {
                _tasks[id].Stop();
                _tasks.Remove(id);
            }
        }
    }
}
