/*
 * A lazily created singleton MonoBehaviour that loads cross-promotion content. Initialize or
 * InitializeUsingRemoteData starts the Init coroutine, which deserializes the JSON into CPData.
 * ProcessSpritesForData then fetches each referenced image in turn through ProcessRequest, taking
 * it from the download cache or from the network. ConvertBytesToSprite turns the bytes into
 * sprites that are written back onto the data. OnParseDataFinished reports the result, and two
 * flags record whether the data and the images are loaded. The sprite textures are destroyed when
 * the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.Base.Caching;
using DRATEREX.Base.WWWSupport;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DRATEREX.CrossPromotion.Data {
    public class CPDataManager : MonoBehaviour {
        #region Variables

        private CPData data;
        /// <summary>
        /// Created by GetInstance the first time any static accessor other than IsPresent is read.
        /// </summary>
        private static CPDataManager instance;
        /// <summary>
        /// Set to true only after a successful deserialize. Initialize uses it to skip parsing
        /// again.
        /// </summary>
        private bool hasDataBeenLoaded;

        public delegate void OnParseDataFinishedEvent (bool successful);

        /// <summary>
        /// Called with the parse result after image loading ends. Initialize also calls it straight
        /// away, with true, when data is already loaded.
        /// </summary>
        public OnParseDataFinishedEvent OnParseDataFinished;

        // Load Images
        
        
        bool imagesHasBeenLoaded;

        private const float imageRequestTimeout = 5f;
        private const int imageRedownloadsLimit = 5;

        #endregion

        #region Properties

			/// <summary>
			/// The only accessor that reports on the singleton without creating it.
			/// </summary>
			public static bool IsPresent
			{
					get
					{
							if (instance != null)
									return true;
							else
									return false;
					}
			}

        public static CPDataManager Instance {
            get { return GetInstance(); }
        }


        /// <summary>
        /// Reading this creates the manager if it does not yet exist.
        /// </summary>
        public static bool HasDataBeenLoaded {
            get { return GetInstance().hasDataBeenLoaded; }
        }


        public static bool ImagesHasBeenLoaded {
            get { return GetInstance().imagesHasBeenLoaded; }
        }


        public static CPData Data {
            get { return Instance.data; }
        }


        #endregion

        #region MonoBehaviour Methods

        #endregion

        #region Public Methods

        /// <summary>
        /// New GameObjects go into the active scene, so CPMain is made active first.
        /// DontDestroyOnLoad then keeps the object alive when scenes load, and both flags start
        /// false.
        /// </summary>
        private static CPDataManager GetInstance() {
            if (instance == null) {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName("CPMain"));
                var go = new GameObject(typeof(CPDataManager).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CPDataManager>();
                instance.hasDataBeenLoaded = false;
                instance.imagesHasBeenLoaded = false;
            }

            return instance;
        }


        /// <summary>
        /// Parses only once. After loading, every call just fires the callback with true, whatever
        /// json is passed. An empty json before loading does nothing and fires no callback.
        /// StopAllCoroutines cancels any Init still running, so only the latest json is parsed.
        /// </summary>
        public void Initialize(String json) {
            if (!string.IsNullOrEmpty(json) && !hasDataBeenLoaded) {
                StopAllCoroutines();
                StartCoroutine(Init(json));
            } else if (hasDataBeenLoaded) {
                if (OnParseDataFinished != null) {
                    OnParseDataFinished(hasDataBeenLoaded);
                }
            }
        }

        /// <summary>
        /// Clears both flags so that the data and all images load again from the given json.
        /// Because the flag was just cleared, an empty json runs nothing and fires no callback.
        /// </summary>
        public void InitializeUsingRemoteData(String json) {
            instance.hasDataBeenLoaded = false;
            instance.imagesHasBeenLoaded = false;
            if (!string.IsNullOrEmpty(json)) {
                StopAllCoroutines();
                StartCoroutine(Init(json));

            } else if (hasDataBeenLoaded) {
                if (OnParseDataFinished != null) {
                    OnParseDataFinished(hasDataBeenLoaded);
                }
            }
        }

        #endregion

        #region Private Methods

        private IEnumerator Init(String json) {
            if (string.IsNullOrEmpty(json)) {
                Debug.LogError("JSON string is null or empty");
                yield return 0;
            }

            if (Debug.isDebugBuild) {
                Debug.Log($"CPDataManager - Parsing data: {json}");
            }

            // On a parse failure the error is logged and the flag is set to false. The previous
            // data field stays as it was, and the callback still fires with false.
            try {
                data = (CPData)CPData.Deserialize(typeof(CPData), json);
                hasDataBeenLoaded = true;
            } catch (Exception ex) {
                Debug.LogError($"Something went wrong with JSON Parser. Exception: {ex.Message}");
                hasDataBeenLoaded = false;
            }

            // Images load once for each flag cycle, and the flag is set to true even if some
            // downloads failed and left null sprites.
            if (hasDataBeenLoaded && !imagesHasBeenLoaded) {
                yield return StartCoroutine(ProcessSpritesForData(data));
                imagesHasBeenLoaded = true;
            }

            if (OnParseDataFinished != null) {
                OnParseDataFinished(hasDataBeenLoaded);
            }

            yield return 0;
        }

        /// <summary>
        /// Requests run one after another, so the total time is the sum of all the downloads. Each
        /// top-level section is processed only when it is non-null.
        /// </summary>
        private IEnumerator ProcessSpritesForData(CPData data) {

            if (data.newsPage != null) {
                yield return StartCoroutine(ProcessRequest(data.newsPage.newsPageImageUrl, (a) => {
                    data.newsPage.newsPageSprite = a;
                }));

                yield return StartCoroutine(ProcessRequest(data.newsPage.popUpMsg.image, (a) => {
                    data.newsPage.popUpMsg.imageSprite = a;
                }));
            }

            if (data.promoPage != null) {
                yield return StartCoroutine(ProcessRequest(data.promoPage.promoImageUrl, (a) => {
                    data.promoPage.promoSprite = a;
                }));

                yield return StartCoroutine(ProcessRequest(data.promoPage.popUpMsg.image, (a) => {
                    data.promoPage.popUpMsg.imageSprite = a;
                }));
            }

            if (data.aboutUs != null) {
                yield return StartCoroutine(ProcessRequest(data.aboutUs.headerImage, (a) => {
                    data.aboutUs.headerSprite = a;
                }));
            }

            if (data.aboutUs != null) {
                foreach (var cpDataSocialLink in data.aboutUs.socialLinks) {
                    // Each lambda captures its own link from the loop, so every sprite lands on
                    // the right entry.
                    yield return StartCoroutine(ProcessRequest(cpDataSocialLink.socialImage, (a) => {
                        cpDataSocialLink.socialImageSprite = a;
                    }));
                }

                yield return StartCoroutine(ProcessRequest(data.aboutUs.newsletterBlock.frontImage, (a) => {
                    data.aboutUs.newsletterBlock.frontSprite = a;
                }));

                yield return StartCoroutine(ProcessRequest(data.aboutUs.newsletterBlock.bgImage, (a) => {
                    data.aboutUs.newsletterBlock.bgSprite = a; ;
                }));

                yield return StartCoroutine(ProcessRequest(data.aboutUs.rateUsBlock.frontImage, (a) => {
                    data.aboutUs.rateUsBlock.frontSprite = a;
                }));

                yield return StartCoroutine(ProcessRequest(data.aboutUs.rateUsBlock.bgImage, (a) => {
                    data.aboutUs.rateUsBlock.bgSprite = a;
                }));
            }

            yield return null;

        }

        /// <summary>
        /// Writes the sprite, or null on a download failure, through the callback. URLs that are
        /// empty or contain "no image" (in any letter case) are skipped, and the callback is never
        /// called for them.
        /// </summary>
        private IEnumerator ProcessRequest(string url, Action<Sprite> OnSpriteLaoded) {

            if (string.IsNullOrEmpty(url) || url.ToLower().Contains("no image")) {
                yield break;
            }

            // The cache key is the text after the last slash; for example, ".../img/a.png" gives
            // "a.png". With no slash, LastIndexOf returns -1 and the whole URL becomes the key.
            // Two URLs that end in the same file name share one cache entry.
            var lastIndex = url.LastIndexOf('/');
            var fileName = url.Substring(lastIndex + 1);

            if (!DPBaseCacher.Instance.IsCached("CrossPromotion", fileName)) {

                DPBaseWWWRequest request = new DPBaseWWWRequest(url, autoStart : true);

                // Polls once per frame until the request ends.
                while (!request.IsCompleted()) {
                    yield return null;
                }

                if (!request.HasError()) {

                    // The sprite is handed over before the bytes are cached, so it is set even if
                    // caching fails later.
                    OnSpriteLaoded(ConvertBytesToSprite(request.RequestWWW.bytes));

                    DPBaseCacher.Instance.WriteToCache("CrossPromotion", fileName,
                                                       request.RequestWWW.bytes);
                } else {
                    Debug.Log($"CPDataManager was not able to download image: {request.RequestWWW.url}");
                    OnSpriteLaoded(null);
                }
            } else {
                DPBaseCacher.Instance.ReadFromCache("CrossPromotion", fileName, (bytes) => {
                    OnSpriteLaoded(ConvertBytesToSprite(bytes));
                });
            }

            yield return 0;


        }

        /// <summary>
        /// The 1x1 texture is only a starting point, because LoadImage resizes it to the decoded
        /// image. Passing true marks the texture non-readable, which frees its CPU copy. A 256x128
        /// image gives a rect of 0,0,256,128 with its pivot at the center.
        /// </summary>
        private Sprite ConvertBytesToSprite(byte[] bytes) {

            Texture2D tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);

            tex.wrapMode = TextureWrapMode.Clamp;
            tex.filterMode = FilterMode.Bilinear;

            tex.LoadImage(bytes, true);

            Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(.5f, .5f));
            return sprite;
        }

        /// <summary>
        /// Frees the texture behind every sprite that ProcessSpritesForData may have set. The
        /// Sprite objects themselves are not destroyed.
        /// </summary>
        void CleanStaticTexture() {
            if (data == null) {
                return;
            }

            if (data.newsPage != null) {
                DestroySprite(data.newsPage.newsPageSprite);
                DestroySprite(data.newsPage.popUpMsg.imageSprite);
            }

            if (data.promoPage != null) {
                DestroySprite(data.promoPage.promoSprite);
                DestroySprite(data.promoPage.popUpMsg.imageSprite);
            }

            if (data.aboutUs != null) {
                DestroySprite(data.aboutUs.headerSprite);

                DestroySprite(data.aboutUs.newsletterBlock.bgSprite);
                DestroySprite(data.aboutUs.newsletterBlock.frontSprite);

                DestroySprite(data.aboutUs.rateUsBlock.frontSprite);
                DestroySprite(data.aboutUs.rateUsBlock.bgSprite);
                DestroySprite(data.aboutUs.rateUsBlock.frontSprite);

                foreach (var cpDataSocialLink in data.aboutUs.socialLinks) {
                    DestroySprite(cpDataSocialLink.socialImageSprite);
                }
            }
        }

        /// <summary>
        /// Destroys the sprite's texture, which ConvertBytesToSprite created for that sprite alone.
        /// </summary>
        private void DestroySprite(Sprite mSprite) {
            if (mSprite == null)
                return;

            Destroy(mSprite.texture);
        }

        /// <summary>
        /// Releases the loaded textures when the manager goes away.
        /// </summary>
        void OnDestroy() {
            CleanStaticTexture();
        }

        #endregion
    }
}
