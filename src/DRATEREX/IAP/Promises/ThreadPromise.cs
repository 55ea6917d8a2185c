/*
 * Promise subclasses that store an action and pass themselves to ThreadPromiseRunner in the
 * constructor, so the work begins as soon as one is built. The action reports back through Result
 * or Error.
 */
using System;

namespace DRATEREX.IAP.Promises
{
    public class ThreadPromise<T> : Promise<T>
    {
        public readonly Action Action;
        public string Error;
        public T Result;

        public ThreadPromise(Action action)
        {
            Action = action;
            ThreadPromiseRunner.Execute(this);
        }
    }

    public class ThreadPromise : Promise
    {
        public readonly Action Action;
        public string Error;

        public ThreadPromise(Action action)
        {
            Action = action;
            ThreadPromiseRunner.Execute(this);
        }
    }
}
