using System;
using System.Collections;

namespace DRATEREX.Base
{
    public class DPBaseTask
    {
        public DPBaseTaskManager.DPBaseTaskState task;
        public delegate void FinishedHandler(bool manual);
        public event FinishedHandler Finished;

        public DPBaseTask(IEnumerator coroutine, bool autoStart = true)
        {
            task = DPBaseTaskManager.CreateTask(coroutine);
            task.Finished += new DPBaseTaskManager.DPBaseTaskState.FinishedHandler(TaskFinished);
            if(autoStart)
            {
                Start();
            }
        }

        /// <summary>
        /// Returns true if the task has not stopped
        /// </summary>
        public Boolean Running
        {
            get
            {
                return task.Running;
            }
        }

        /// <summary>
        /// Returns true if the tasks is paused.
        /// </summary>
        public Boolean Paused
        {
            get
            {
                return task.Paused;
            }
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        public void Start()
        {
            task.Start();
        }

        /// <summary>
        /// Stop this instance.
        /// </summary>
        public void Stop()
        {
            task.Stop();
        }

        /// <summary>
        /// Pause the task
        /// </summary>
        public void Pause()
        {
            task.Pause();
        }

        /// <summary>
        /// Unpause the task.
        /// </summary>
        public void Unpause()
        {
            task.Unpause();
        }
        
        /// <summary>
        /// Raises the Finished event when the underlying task finishes.
        /// </summary>
        /// <param name="manual">True if the task was stopped manually.</param>
        private void TaskFinished(bool manual)
        {
            FinishedHandler handler = Finished;
            if(handler != null)
            {
                handler.Invoke(manual);
            }
        }
    }
}
