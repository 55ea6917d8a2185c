/*
 * Caches store images by the last segment of their URL under the DPIAP cache key and turns cached
 * bytes into sprites. LoadSpriteFromWeb downloads an image and only writes its bytes to the cache;
 * LoadSpriteFromDisk then reads them back as ImageData. Both run as coroutines wrapped in
 * UnityPromise, which report through Result and Error. Unload destroys the texture behind a sprite
 * made here.
 */
using System.Collections;
using System.Linq;
using DRATEREX.Base.Caching;
using DRATEREX.Base.WWWSupport;
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Promises;
using JetBrains.Annotations;
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity

{
    [UsedImplicitly]
    public class SpriteLoader : ISpriteLoader
    {
        public SpriteLoader()
        {
        }

        public bool IsCached(string imageURL)
        {
            // Keyed by file name alone: a URL ending in /img/pack.png is stored as pack.png, so
            // two URLs with the same last segment share one entry.
            return DPBaseCacher.Instance.IsCached("DPIAP", GetURLLastSegment(imageURL));
        }

        public IPromise<ImageData> LoadSpriteFromDisk(string imageURL)
        {
            var promise = new UnityPromise<ImageData>();
            promise.Coroutine = LoadSpriteFromDiskCoroutine(imageURL, promise);
            promise.Start();
            return promise;
        }

        public IPromise LoadSpriteFromWeb(string imageURL)
        {
            var promise = new UnityPromise();
            promise.Coroutine = LoadSpriteFromWebCoroutine(imageURL, promise);
            promise.Start();
            return promise;
        }

        public void Unload(object imageContent)
        {
            // Expects the Sprite carried by ImageData; destroying its texture frees what LoadImage
            // allocated.
            Sprite sprite = (Sprite)imageContent;

            if (sprite != null && sprite.texture != null)
            {
                UnityEngine.Object.Destroy(sprite.texture);
            }
        }

        private static IEnumerator LoadSpriteFromWebCoroutine(string imageURL, UnityPromise promise)
        {
            var request = new DPBaseWWWRequest(imageURL, true);

            // Polls once per frame until the request finishes.
            while (!request.IsCompleted())
            {
                yield return null;
            }

            if (!request.HasError())
            {
                Logger.Log("Image " + imageURL + " loaded from internet.");
                DPBaseCacher.Instance.WriteToCache("DPIAP", GetURLLastSegment(imageURL),
                    request.RequestWWW.bytes);
            }
            else
            {
                var error = "Loading of image " + imageURL + " failed. Error :\n" + request.RequestWWW.error;
                // The failure is reported through Error instead of being thrown, and nothing is
                // cached.
                promise.Error = error;
            }

            // Disposed on both paths, after any cache write.
            request.RequestWWW.Dispose();
        }

        private IEnumerator LoadSpriteFromDiskCoroutine(string imageURL, UnityPromise<ImageData> promise)
        {
            var imageLoaded = false;
            // ReadFromCache returns whether the entry exists and delivers the bytes later through
            // the callback.
            var found = DPBaseCacher.Instance.ReadFromCache("DPIAP", GetURLLastSegment(imageURL), (bytes) =>
            {
                imageLoaded = true;
                promise.Result = new ImageData(ConvertBytesToSprite(bytes, imageURL), imageURL);
            });

            // Waits for the callback; when nothing is found the coroutine ends at once without
            // setting Result.
            while (found && !imageLoaded)
            {
                yield return null;
            }
        }

        private static Sprite ConvertBytesToSprite(byte[] bytes, string name)
        {
            // A 1x1 placeholder that LoadImage resizes to the decoded image's dimensions.
            var texture = new Texture2D(1, 1, TextureFormat.ARGB32, false)
            {
                name = name,
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Bilinear
            };
            texture.LoadImage(bytes);

            // Covers the whole texture, with the pivot at its centre.
            return Sprite.Create(texture,
                new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));
        }

        private static string GetURLLastSegment(string url)
        {
            // Returns the text after the last slash; a URL with no slash comes back whole.
            return url.Split('/').LastOrDefault();
        }
    }
}
