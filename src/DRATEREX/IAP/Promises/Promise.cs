/*
 * The promise core under the promise files: a promise is pending until it is resolved or rejected
 * once, on the main thread. Handlers attached to a settled promise run at once; a handler that
 * throws rejects the promise Then returned; a rejection passes through every Then to the next Catch
 * with its exception. Settling a promise twice is logged and ignored.
 */
using System;
using System.Collections.Generic;

namespace DRATEREX.IAP.Promises
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise<T> Then(Action<T> onResolved);
        IPromise<C> Then<C>(Func<T, C> transform);
        IPromise Then(Func<T, IPromise> chain);
        IPromise<T> Catch(Action<Exception> onRejected);
    }

    public interface IPendingPromise
    {
        void Resolve();
        void Reject(Exception exception);
    }

    public interface IPendingPromise<T>
    {
        void Resolve(T value);
        void Reject(Exception exception);
    }

    public interface IPromiseTimer
    {
        IPromise WaitFor(float seconds);
        IPromise WaitWhile(Func<TimeData, bool> predicate);
        IPromise WaitUntil(Func<TimeData, bool> predicate);
        void Update(float deltaTime);
    }

    public class TimeData
    {
        public float elapsedTime;
        public float deltaTime;
    }

    /// <summary>The settling shared by both promise kinds: the state and the handlers waiting on it.</summary>
    public abstract class PromiseState
    {
        private readonly List<Action> _handlers = new List<Action>();
        protected bool Settled;
        protected Exception RejectedWith;

        protected void Settle(Exception rejection)
        {
            if (Settled)
            {
                IAP.Logger.Log("Promise already settled; ignored " + (rejection == null ? "a resolve" : rejection.Message));
                return;
            }

            Settled = true;
            RejectedWith = rejection;
            var handlers = _handlers.ToArray();
            _handlers.Clear();
            foreach (var handler in handlers)
            {
                handler();
            }
        }

        protected void WhenSettled(Action handler)
        {
            if (Settled) handler();
            else _handlers.Add(handler);
        }

        /// <summary>Runs step once this promise resolved, else passes the rejection on to next.</summary>
        protected void Chain(IPendingPromise next, Action step)
        {
            WhenSettled(() =>
            {
                if (RejectedWith != null) { next.Reject(RejectedWith); return; }
                try { step(); }
                catch (Exception e) { next.Reject(e); }
            });
        }

        protected void Chain<C>(IPendingPromise<C> next, Action step)
        {
            WhenSettled(() =>
            {
                if (RejectedWith != null) { next.Reject(RejectedWith); return; }
                try { step(); }
                catch (Exception e) { next.Reject(e); }
            });
        }

        protected void OnRejected(Action<Exception> onRejected, Action afterRejected)
        {
            WhenSettled(() =>
            {
                if (RejectedWith != null) onRejected(RejectedWith);
                afterRejected();
            });
        }
    }

    public class Promise : PromiseState, IPromise, IPendingPromise
    {
        public void Resolve() => Settle(null);

        public void Reject(Exception exception) => Settle(exception ?? new PromiseException("rejected without an exception"));

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            Chain(next, () => { onResolved(); next.Resolve(); });
            return next;
        }

        /// <summary>Runs the handler on a rejection; the promise returned settles as this one did.</summary>
        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            OnRejected(onRejected, () => { if (RejectedWith == null) next.Resolve(); else next.Reject(RejectedWith); });
            return next;
        }
    }

    public class Promise<T> : PromiseState, IPromise<T>, IPendingPromise<T>
    {
        private T _value;

        public void Resolve(T value)
        {
            if (!Settled) _value = value;
            Settle(null);
        }

        public void Reject(Exception exception) => Settle(exception ?? new PromiseException("rejected without an exception"));

        public IPromise<T> Then(Action<T> onResolved)
        {
            var next = new Promise<T>();
            Chain(next, () => { onResolved(_value); next.Resolve(_value); });
            return next;
        }

        public IPromise<C> Then<C>(Func<T, C> transform)
        {
            var next = new Promise<C>();
            Chain(next, () => next.Resolve(transform(_value)));
            return next;
        }

        public IPromise Then(Func<T, IPromise> chain)
        {
            var next = new Promise();
            Chain(next, () => chain(_value).Then(next.Resolve).Catch(next.Reject));
            return next;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            OnRejected(onRejected, () => { if (RejectedWith == null) next.Resolve(_value); else next.Reject(RejectedWith); });
            return next;
        }

        /// <summary>Resolves with every value in the order of the promises given, or rejects with the first rejection.</summary>
        public static IPromise<IEnumerable<T>> All(params IPromise<T>[] promises)
        {
            var all = new Promise<IEnumerable<T>>();
            var values = new T[promises.Length];
            var remaining = promises.Length;
            var rejected = false;
            if (remaining == 0) all.Resolve(values);
            for (var i = 0; i < promises.Length; i++)
            {
                var index = i;
                promises[i].Then(value =>
                {
                    values[index] = value;
                    if (--remaining == 0) all.Resolve(values);
                }).Catch(e => { if (!rejected) all.Reject(e); rejected = true; });
            }

            return all;
        }
    }
}
