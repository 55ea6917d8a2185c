/*
 * Runs coroutines on one hidden MonoBehaviour that persists across scenes. CreateTask makes that
 * host on first use and returns a task state. Start or StartAndWait then steps the wrapped
 * enumerator by hand, honouring Pause and Stop, and raises Finished with whether the task was
 * stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.Base {
    public class DPBaseTaskManager : MonoBehaviour {
        /// <summary>
        /// This is the shared host for every task, and it is set only by CreateTask, which must run
        /// before any Start.
        /// </summary>
        private static DPBaseTaskManager instance;

        public class DPBaseTaskState {
            public delegate void FinishedHandler(bool manual);

            public event FinishedHandler Finished;

            private IEnumerator coroutine;
            private bool running;
            private bool paused;
            private bool stopped;

            public DPBaseTaskState(IEnumerator coroutine) {
                this.coroutine = coroutine;
            }

            public bool Running {
                get { return running; }
            }

            public bool Paused {
                get { return paused; }
            }

            public void Pause() {
                paused = true;
            }

            public void Unpause() {
                paused = false;
            }

            public void Start() {
                running = true;
                instance.StartCoroutine(CallWrapper());
            }

            public void Stop() {
                stopped = true;
                running = false;
            }

            public IEnumerator StartAndWait() {
                running = true;
                yield return instance.StartCoroutine(CallWrapper());
            }

            private IEnumerator CallWrapper() {
                // The first frame is always skipped, so a task that is started and stopped in the
                // same frame never runs a step.
                yield return null;
                IEnumerator enumerator = coroutine;
                while (running) {
                    // While paused, the loop idles a frame at a time without calling MoveNext, so
                    // the routine resumes where it left off.
                    if (paused)
                        yield return null;
                    else {
                        if (enumerator != null) {
                            if (enumerator.MoveNext()) {
                                // Passing Current on to Unity keeps the routine's own waits, such
                                // as WaitForSeconds, in effect.
                                yield return enumerator.Current;
                            } else {
                                running = false;
                            }
                        } else {
                            running = false;
                        }
                    }
                }

                // Finished gets true only after Stop, and a routine that ran out, or a null one,
                // reports false.
                if (Finished != null)
                    Finished(stopped);
            }
        }

        public static DPBaseTaskState CreateTask(IEnumerator coroutine) {
            if (instance == null) {
                GameObject go = new GameObject(typeof(DPBaseTaskManager).Name);
                instance = go.AddComponent<DPBaseTaskManager>();
                DontDestroyOnLoad(go);
            }

            return new DPBaseTaskState(coroutine);
        }
    }
}
