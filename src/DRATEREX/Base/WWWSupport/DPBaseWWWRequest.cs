/*
 * Wraps an internal request object created from a URL and exposes its state, URL and Unity WWW
 * object. Its completion is forwarded as this class's own OnRequestDone event. The constructor
 * subscribes to the internal event before any start call. It then starts at once unless autoStart
 * is false.
 */
using System;
using DRATEREX.Base.WWWSupport.Services;
using DRATEREX.Base.WWWSupport.Services.DPBaseWWWRequester;
using UnityEngine;

namespace DRATEREX.Base.WWWSupport
{
    public class DPBaseWWWRequest
    {
        public event Action OnRequestDone;
        private DPBaseWWWRequestInternal internalRequest;

        public DPBaseWWWRequest(string url, bool autoStart = true)
        {
            internalRequest = new DPBaseWWWRequestInternal(url);
            internalRequest.OnRequestDone += RiseOnRequestDone;
            if (autoStart) internalRequest.StartRequest();
        }

        public DPBaseWWWRequestState RequestState
        {
            get { return internalRequest.RequestState; }
        }

        public string RequestUrl
        {
            get { return internalRequest.RequestUrl; }
        }

        public WWW RequestWWW
        {
            get { return internalRequest.RequestWWW; }
        }

        public void StartRequest()
        {
            internalRequest.StartRequest();
        }

        public void StopRequest()
        {
            internalRequest.StopRequest();
        }

        public bool IsCompleted()
        {
            return RequestState == DPBaseWWWRequestState.Completed;
        }

        /// <summary>
        /// Any non-empty error text on the WWW object counts as a failure.
        /// </summary>
        public bool HasError()
        {
            return !String.IsNullOrEmpty(RequestWWW.error);
        }

        /// <summary>
        /// The event is raised only when a listener is attached.
        /// </summary>
        private void RiseOnRequestDone()
        {
            if (OnRequestDone != null) OnRequestDone();
        }
    }
}
