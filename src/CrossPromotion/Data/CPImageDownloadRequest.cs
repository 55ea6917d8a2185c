/*
 * Carries one image request from the caller to the loader and back: the URL, the callback, a
 * redownload counter that starts at zero, and result fields. ReturnToSender hands the request
 * itself to the callback, which must not be null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CrossPromotion.Data
{
    public class CPImageDownloadRequest
    {
        public string imageURL;
        public UnityAction<CPImageDownloadRequest> callback;
        public int imageRedownloads;
        public bool isSuccessful;
        public Sprite sprite;

        public CPImageDownloadRequest(string imageURL, UnityAction<CPImageDownloadRequest> callback)
        {
            this.imageURL = imageURL;
            this.callback = callback;
            this.imageRedownloads = 0;
        }

        public void ReturnToSender()
        {
            callback(this);
        }
    }
}
