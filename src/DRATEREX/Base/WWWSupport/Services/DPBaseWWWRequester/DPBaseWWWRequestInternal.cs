/*
 * One web request under DPBaseWWWRequest. StartRequest makes the engine's WWW object for the URL and
 * polls it in a DPBaseTask until it is done; the state then becomes Completed, for a failed request too
 * (its WWW object holds the error), and OnRequestDone is raised. StopRequest stops the polling and
 * disposes the WWW object without raising the event.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DRATEREX.Base.WWWSupport.Services.DPBaseWWWRequester
{
    public class DPBaseWWWRequestInternal
    {
        public event Action OnRequestDone;

        private readonly string requestUrl;
        private WWW requestWWW;
        private DPBaseTask requestTask;
        private DPBaseWWWRequestState requestState = DPBaseWWWRequestState.NotStarted;

        public DPBaseWWWRequestInternal(string url)
        {
            requestUrl = url;
        }

        public DPBaseWWWRequestState RequestState
        {
            get { return requestState; }
        }

        public string RequestUrl
        {
            get { return requestUrl; }
        }

        public WWW RequestWWW
        {
            get { return requestWWW; }
        }

        public void StartRequest()
        {
            StopRequest();
            requestWWW = new WWW(requestUrl);
            requestState = DPBaseWWWRequestState.InProgress;
            requestTask = new DPBaseTask(PollRequest());
        }

        public void StopRequest()
        {
            if (requestState == DPBaseWWWRequestState.InProgress)
            {
                requestTask.Stop();
                requestWWW.Dispose();
                requestState = DPBaseWWWRequestState.Stopped;
            }
        }

        private IEnumerator PollRequest()
        {
            while (!requestWWW.isDone)
            {
                yield return null;
            }

            requestState = DPBaseWWWRequestState.Completed;
            if (OnRequestDone != null)
            {
                OnRequestDone();
            }
        }
    }
}
