/*
 * Stores downloaded image bytes as files under Application.persistentDataPath and reads them back.
 * Each URL maps to a fixed path through GetFilePathInCache, which names the file after the URL's
 * SHA-1, so the write, the existence check and the read all agree on the location without any
 * index. Reads report synchronously through the OnImageLoadProcessCompleted delegate, while writes
 * and checks return a bool. The component lives on a GameObject created the first time Instance is
 * read.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace CrossPromotion.Data
{
    /// <summary>
    /// Simple class for downloading and saving images locally in Application.persistentDataPath.
    /// Images are saved with the hashed URL as the name. 
    /// </summary>
    public class CPImageCacheManager : MonoBehaviour
    {
        /// <summary>
        /// Typedef for image load process completed event.
        /// </summary>
        /// <param name="downloadRequest">The download request that was used.</param>
        /// <param name="imgData">Loaded image bytes.</param>
        /// <param name="successful">Whether the image load was successfull.</param>
        public delegate void OnImageLoadProcessCompletedEvent(CPImageDownloadRequest downloadRequest, byte[] imgData, bool successful);
        /// <summary>
        /// Receives every cache read result; it is dropped in OnDestroy so the destroyed component
        /// stops holding the listeners' targets.
        /// </summary>
        public OnImageLoadProcessCompletedEvent OnImageLoadProcessCompleted;

        private static CPImageCacheManager _instance;

        public static CPImageCacheManager Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// Creates a new GameObject with this component on first use, and again whenever the
        /// previous one has been destroyed, since a destroyed Unity object compares equal to null.
        /// </summary>
        private static CPImageCacheManager GetInstance()
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(CPImageCacheManager).Name);
                _instance = go.AddComponent<CPImageCacheManager>();
            }

            return _instance;
        }

        private void OnDestroy()
        {
            OnImageLoadProcessCompleted = null;
        }

        /// <summary>
        /// An empty or null URL returns without reading and without invoking the delegate, so
        /// callers get no answer at all in that case.
        /// </summary>
        public void LoadImageFromCache(CPImageDownloadRequest downloadRequest)
        {
            if (!string.IsNullOrEmpty(downloadRequest.imageURL))
            {
                ReadFile(downloadRequest);
            }
        }

        private void ReadFile(CPImageDownloadRequest downloadRequest)
        {
            string filepath = GetFilePathInCache(downloadRequest.imageURL);

            // Starts empty so the failure callback still receives a non-null array.
            byte[] imageBytes = new byte[0];

            try
            {
                // Any read error, such as a missing file, is caught and reported as a failed load
                // with the empty array.
                imageBytes = File.ReadAllBytes(filepath);
            }
            catch (Exception e)
            {
                DPLogger.LogError(typeof(CPImageCacheManager).Name, "CrossPromotion: Error during cached image load: " + e.Message);

                if (OnImageLoadProcessCompleted != null)
                {
                    OnImageLoadProcessCompleted(downloadRequest, imageBytes, false);
                }

                return;
            }

            if (OnImageLoadProcessCompleted != null)
            {
                OnImageLoadProcessCompleted(downloadRequest, imageBytes, true);
            }
        }


        /// <summary>
        /// Returns true only when the file was written; an empty URL or any I/O exception is logged
        /// and gives false.
        /// </summary>
        public bool WriteImageToCache(string imageURL, byte[] imageBytes)
        {
            bool successful = false;

            string filepath = GetFilePathInCache(imageURL);

            try
            {
                if (!string.IsNullOrEmpty(filepath))
                {
                    DPLogger.Log(typeof(CPImageCacheManager).Name, " CrossPromotion: Attempting to save " + filepath);

                    // File.Create replaces an existing file, so caching the same URL twice
                    // overwrites the earlier bytes.
                    using (FileStream stream = File.Create(filepath))
                    {
                        stream.Write(imageBytes, 0, imageBytes.Length);
                    }

                    successful = true;

                    DPLogger.Log(typeof(CPImageCacheManager).Name, string.Format(" New image has been cached {0}", imageURL));
                }
                else
                {
                    DPLogger.LogError(typeof(CPImageCacheManager).Name, "CrossPromotion: Image Save request has failed, because filepath is empty or equal to null");
                }
            }
            catch (Exception e)
            {
                DPLogger.LogError(typeof(CPImageCacheManager).Name, string.Format("CrossPromotion: Something went wrong with caching the image {0}. Error message: {1} ", imageURL, e.Message));
            }

            return successful;
        }

        /// <summary>
        /// Only checks that the hashed file exists; an empty URL always reports false.
        /// </summary>
        public bool CheckIfImageIsCached(string imageURL)
        {
            bool isImageCached = false;

            string filepath = GetFilePathInCache(imageURL);

            if (!string.IsNullOrEmpty(filepath))
            {
                isImageCached = File.Exists(filepath);
            }

            return isImageCached;
        }

        /// <summary>
        /// An empty or null URL gives an empty path, which the callers treat as having no file.
        /// </summary>
        private string GetFilePathInCache(string imageURL)
        {
            string filePathInCache = string.Empty;

            if (!string.IsNullOrEmpty(imageURL))
            {
                string fileName = Hash(imageURL) + ".bytes";
                filePathInCache = Path.Combine(Application.persistentDataPath, fileName);
            }

            return filePathInCache;
        }

        /// <summary>
        /// The SHA-1 of the UTF-8 bytes is 20 bytes, each written as two uppercase hex digits ("X2"
        /// turns 10 into "0A"), so every name is 40 characters long. URLs that differ only in case
        /// get different files.
        /// </summary>
        private string Hash(string input)
        {
            using (SHA1Managed sha1 = new SHA1Managed())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(input));

                StringBuilder sb = new StringBuilder(hash.Length * 2);

                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("X2"));
                }

                return sb.ToString();
            }
        }
    }
}
