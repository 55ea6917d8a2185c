/*
 * Loads item sprites through the sprite loader and hands them to IUIImage clients. Loaded images
 * are kept in _loadedImages for reuse, and clients waiting for content are kept in _clients. Disk
 * and web loads are deduplicated by URL through the two loading sets. A web load only downloads:
 * it then either ends the client's loading state or, when display was requested, starts a disk
 * load that delivers the sprite. Failures are retried after TimeBeforeReload seconds.
 * UnloadEveryImages releases loaded sprites, marks pending disk loads cancelled and ends every
 * client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.IAP.Overlay.Data;

namespace DRATEREX.IAP.Overlay.UI
{
    public class ItemImageLoader
    {
        /// <summary>
        /// Seconds to wait after a failed load before trying again.
        /// </summary>
        private const float TimeBeforeReload = 2f;
        
        private readonly ISpriteLoader _spriteLoader;
        private readonly List<ImageData> _loadedImages = new List<ImageData>();
        private readonly HashSet<IUIImage> _clients = new HashSet<IUIImage>();
        private readonly HashSet<string> _loadingFromDiskImages = new HashSet<string>();
        /// <summary>
        /// URLs whose disk load was pending during UnloadEveryImages. Their result is neither
        /// cached nor assigned to a client. Each URL is removed again when a new disk load for it
        /// is requested.
        /// </summary>
        private readonly HashSet<string> _loadingFromDiskCancelled = new HashSet<string>();
        private readonly HashSet<string> _loadingFromWebImages = new HashSet<string>();
        private readonly ITimer _timer;

        private enum Source
        {
            Disk, Web
        }

        /// <summary>
        /// One flag for every web load: the value from the most recent LoadFromWebFor decides
        /// whether each pending web completion goes on to display.
        /// </summary>
        private bool _displayImagesRequested;

        public ItemImageLoader(ISpriteLoader spriteLoader, ITimer timer)
        {
            _spriteLoader = spriteLoader;
            _timer = timer;
        }

        public bool IsCached(string imageURL)
        {
            return _spriteLoader.IsCached(imageURL);
        }

        /// <summary>
        /// An already-loaded sprite is assigned directly, without registering the client or
        /// starting a load.
        /// </summary>
        public void LoadFromDiskFor(IUIImage client)
        {
            var image = GetLoadedImage(client.ImageURL);
            if (image != null)
            {
                client.ImageContent = image.ImageContent;
                return;
            }

            _clients.Add(client);
            client.InformLoadStarted();
            LoadImageFor(client, Source.Disk);
        }

        /// <summary>
        /// Unlike the disk path, there is no reuse check; every call requests a download unless one
        /// for the URL is pending.
        /// </summary>
        public void LoadFromWebFor(IUIImage client, bool displayImageRequested)
        {
            _displayImagesRequested = displayImageRequested;
            
            _clients.Add(client);
            client.InformLoadStarted();
            LoadImageFor(client, Source.Web);
        }

        public void UnloadEveryImages()
        {
            _displayImagesRequested = false;
            RemoveLoadedImages();

            CancelImagesLoadingFromDisk();
            InformAndRemoveClients();
        }
        
        private void LoadImageFor(IUIImage client, Source source)
        {
            switch (source)
            {
                case Source.Disk:
                    // A new request revives a URL that was cancelled earlier, so its result is
                    // stored again.
                    _loadingFromDiskCancelled.Remove(client.ImageURL);

                    // Add returns false when a disk load for the URL is already pending. This
                    // client still receives the sprite because the completion handler serves every
                    // client with that URL.
                    if (_loadingFromDiskImages.Add(client.ImageURL))
                    {
                        _spriteLoader.LoadSpriteFromDisk(client.ImageURL).Then(
                                imageData => HandleOnImageLoadedFromDisk(imageData)
                            ).Catch(
                                e =>
                                {
                                    IAP.Logger.Log("Loading sprite from disk failed with following error : " + e.Message + "\n" + e.StackTrace);
                                    _loadingFromDiskImages.Remove(client.ImageURL);
                                    // A failed disk load is retried as a web load, which downloads
                                    // the image again after TimeBeforeReload seconds.
                                    _timer.WaitSeconds(TimeBeforeReload, () => RetryLoadImageFor(client, Source.Web));
                                }
                            );
                    }

                    break;
                
                case Source.Web:
                    if (_loadingFromWebImages.Add(client.ImageURL))
                    {
                        _spriteLoader.LoadSpriteFromWeb(client.ImageURL).Then(
                            () => HandleOnImageLoadedFromWeb(client)
                        ).Catch(
                            e =>
                            {
                                IAP.Logger.Log("Loading sprite from web failed with following error : " + e.Message + "\n" + e.StackTrace);
                                // Each failure schedules another attempt; no attempt count is
                                // kept.
                                _timer.WaitSeconds(TimeBeforeReload, () => RetryLoadImageFor(client, source));
                            });
                    }

                    break;
                    
                    default:
                        throw new ArgumentOutOfRangeException("source", source, null);
            }
        }

        /// <summary>
        /// The pending entry is removed first so the URL can be downloaded again later.
        /// </summary>
        private void HandleOnImageLoadedFromWeb(IUIImage client)
        {
            _loadingFromWebImages.Remove(client.ImageURL);
            
            if (!_displayImagesRequested)
            {
                // Every client waiting on this URL is ended, not only the one that started the download.
                foreach (var waitingClient in _clients.Where(x => x.ImageURL == client.ImageURL))
                {
                    waitingClient.InformLoadEnded();
                }
            }
            else
            {
                // When display was requested, a disk load follows, either reusing a loaded sprite
                // or starting a disk load that fills the client.
                LoadFromDiskFor(client);
            }
        }

        private void RemoveLoadedImages()
        {
            foreach (var imageData in _loadedImages)
            {
                UnloadImage(imageData.ImageContent);
            }

            _loadedImages.Clear();
        }

        /// <summary>
        /// Only marks the URLs; the pending set itself is emptied by the disk completion handler.
        /// </summary>
        private void CancelImagesLoadingFromDisk()
        {
            foreach (var imageURL in _loadingFromDiskImages)
            {
                _loadingFromDiskCancelled.Add(imageURL);
            }
        }

        /// <summary>
        /// Clients are told loading ended even though no content was delivered.
        /// </summary>
        private void InformAndRemoveClients()
        {
            foreach (var client in _clients)
            {
                client.InformLoadEnded();
            }

            _clients.Clear();
        }
        
        /// <summary>
        /// Clears the pending entry for the given source; otherwise LoadImageFor's deduplication
        /// would skip the retry.
        /// </summary>
        private void RetryLoadImageFor(IUIImage client, Source source)
        {
            IAP.Logger.Log("Loading image failed, try reloading it for" + client.ImageURL);
            
            switch (source)
            {
                case Source.Disk:
                    _loadingFromDiskImages.Remove(client.ImageURL);
                    break;
                case Source.Web:
                    _loadingFromWebImages.Remove(client.ImageURL);
                    break;
                    
                default:
                    throw new ArgumentOutOfRangeException("source", source, null);
            }
            LoadImageFor(client, source);
        }
        
        /// <summary>
        /// Each matching client's old content is unloaded before being replaced. Clients are
        /// removed after the loop because a HashSet cannot be changed while it is enumerated.
        /// </summary>
        private void HandleOnImageLoadedFromDisk(ImageData imageData)
        {
            _loadingFromDiskImages.Remove(imageData.ImageURL);

            // A cancelled result is neither cached nor assigned, but its clients are still told
            // loading ended.
            if (!_loadingFromDiskCancelled.Contains(imageData.ImageURL))
            {
                _loadedImages.Add(imageData);
            }

            var clientsToRemove = new List<IUIImage>();
            foreach (var client in _clients)
            {
                if (client.ImageURL == imageData.ImageURL)
                {
                    if (!_loadingFromDiskCancelled.Contains(imageData.ImageURL))
                    {
                        UnloadImage(client.ImageContent);
                        client.ImageContent = imageData.ImageContent;
                    }
                    client.InformLoadEnded();
                    clientsToRemove.Add(client);
                }
            }
            foreach (var clientToRemove in clientsToRemove)
            {
                _clients.Remove(clientToRemove);
            }
        }
        
        private void UnloadImage(object imageContent)
        {
            _spriteLoader.Unload(imageContent);
        }
        
        private ImageData GetLoadedImage(string imageURL)
        {
			return _loadedImages.FirstOrDefault(image => image.ImageURL == imageURL);
        }   
    }
}
