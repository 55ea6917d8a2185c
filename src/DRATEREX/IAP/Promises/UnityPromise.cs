/*
 * Promise types that wrap a coroutine and run it as a DPBaseTask obtained from UnityPromiseRunner.
 * The coroutine constructor creates the task at once and can start it. The empty constructor lets
 * the caller assign Coroutine first and call Start later. The generic form adds a Result that the
 * coroutine fills in.
 */
using System.Collections;
using DRATEREX.Base;

namespace DRATEREX.IAP.Promises
{
    public class UnityPromise : Promise
    {
        public IEnumerator Coroutine;
        public string Error;
        private DPBaseTask _task;

        public UnityPromise()
        {
        }

        public UnityPromise(IEnumerator coroutine, bool autostart = true)
        {
            Coroutine = coroutine;
            _task = UnityPromiseRunner.Execute(this, autostart);
        }

        public void Start()
        {
            // The task is built from this promise on the first Start, so Coroutine must be
            // assigned before then.
            if (_task==null)
            {
                _task = UnityPromiseRunner.Execute(this, false);
            }
            _task.Start();
        }
    }
    public class UnityPromise<T> : Promise<T>
    {
        public IEnumerator Coroutine;
        public string Error;
        private DPBaseTask _task;
        public T Result;

        public UnityPromise()
        {
        }

        public UnityPromise(IEnumerator coroutine, bool autostart = true)
        {
            Coroutine = coroutine;
            _task = UnityPromiseRunner.Execute(this, autostart);
        }

        public void Start()
        {
            // Same lazy creation as the non-generic Start: assign Coroutine before calling it.
            if (_task==null)
            {
                _task = UnityPromiseRunner.Execute(this, false);
            }
            _task.Start();
        }
    }
}
