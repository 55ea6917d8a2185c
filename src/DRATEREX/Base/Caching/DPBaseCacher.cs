/*
 * Keeps byte files in a folder under Unity's persistent data path, with one subfolder per cache
 * key and one ".dpc" file per file name, and keeps them in step with the timestamp registry held
 * by DPBaseCacherRegistry. The first access to Instance builds a GameObject that is kept across
 * scene loads and runs Initialize, which reconciles disk and registry. Successful writes and reads
 * refresh the file's registry timestamp, so files in use are not aged out. Reads are asynchronous:
 * the bytes arrive later through a callback run by a coroutine task. Pending registry changes are
 * written to PlayerPrefs when the application is paused.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using DRATEREX.Base.Caching.Services;

using UnityEngine;

namespace DRATEREX.Base.Caching
{
    /// <summary>
    /// Initialize runs only from Instance, so on a component added any other way the registry field
    /// stays null.
    /// </summary>
    public class DPBaseCacher : MonoBehaviour
    {
        //members: constants
        private const string CacheFileExtension = ".dpc";
        /// <summary>
        /// The type name "DPBaseCacher" is used as the folder under Application.persistentDataPath,
        /// so every cache path starts at persistentDataPath/DPBaseCacher.
        /// </summary>
        private static readonly string cacherName = typeof(DPBaseCacher).Name;
        
        //member: instances
        private static DPBaseCacher instance = null;
        /// <summary>
        /// Shared registry singleton, set in Initialize; every registry read and update in this
        /// class goes through it.
        /// </summary>
        private DPBaseCacherRegistry registry;

        //property: accessors
        public static DPBaseCacher Instance
        {
            get
            {
                // Lazy creation: the first access creates the GameObject, attaches the component
                // and runs the disk/registry reconciliation before returning, and later accesses
                // return the same component. Creating a GameObject means this first access has to
                // happen on Unity's main thread.
                if(instance == null)
                {
                    GameObject baseCacherGameObject = new GameObject(typeof(DPBaseCacher).Name);
                    instance = baseCacherGameObject.AddComponent<DPBaseCacher>();
                    instance.Initialize();
                    // Keeps the cacher, and with it the save in OnApplicationPause, alive across
                    // scene loads.
                    GameObject.DontDestroyOnLoad(baseCacherGameObject);
                }
                return instance;
            }
        }

        //methods: initialization
        private void Initialize()
        {
            DPBaseCacherLogHelper.Log("Initializing");
            registry = DPBaseCacherRegistry.Instance;

            // LoadRegistry returns false both when PlayerPrefs holds no registry and when the
            // stored one fails to parse; in either case the registry is rebuilt from the disk
            // scan, with every file stamped with the current time.
            if(registry.LoadRegistry())
            {
                DPBaseCacherLogHelper.Log("Cleaning up and sanity check");
                // Outdated entries are cleared first so their files are deleted before the disk is
                // scanned; the scan then does not see them and they are not registered again.
                ClearOutdatedCacheContent();
                Dictionary<string, List<string>> cacheContent = ReadCacheContent();
                // Order matters: registered names missing from disk are removed, then files on
                // disk that are not listed are added, so registry and disk end up with the same
                // key/name pairs.
                ClearRegistryDirtyEntries(cacheContent);
                RegisterMissingCacheContent(cacheContent);
            }
            else
            {
                DPBaseCacherLogHelper.Log("Rebuilding registry");
                Dictionary<string, List<string>> cacheContent = ReadCacheContent();
                // Every cached file found gets a fresh timestamp, so none of them counts as
                // outdated during this session.
                registry.UpdateEntry(cacheContent);
            }
        }

        //method: clean cache content
        private void ClearRegistryDirtyEntries(Dictionary<string, List<string>> cacheContent)
        {
            DPBaseCacherLogHelper.Log("Removing dirty registry entries");
            Dictionary<string, List<string>> registryDirtyEntries = GetRegistryDirtyEntries(cacheContent);
            registry.RemoveEntry(registryDirtyEntries);
        }

        //method: register missing cache content
        private void RegisterMissingCacheContent(Dictionary<string, List<string>> cacheContent)
        {
            Dictionary<string, List<string>> notRegisteredEntries = null;
            // IsEntryRegistered fills notRegisteredEntries with, per cache key, the file names on
            // disk that the registry lacks; it returns true when nothing is missing, and then
            // nothing is updated.
            if(!registry.IsEntryRegistered(cacheContent, out notRegisteredEntries))
            {
                DPBaseCacherLogHelper.Log("Registering missing entries", notRegisteredEntries);
                registry.UpdateEntry(notRegisteredEntries);
            }
        }

        //method: registry
        private Dictionary<string, List<string>> GetRegistryDirtyEntries(Dictionary<string, List<string>> cacheContent)
        {
            // Builds, per cache key, the registered file names that the disk scan did not find.
            // Example: registry icons:{a,b} with disk icons:[a] gives icons:[b]; a registered key
            // with no folder on disk has all its names listed.
            Dictionary<string, List<string>> registryDirtyEntries = new Dictionary<string, List<string>>();
            List<string> registeredCacheKeys = registry.GetRegisteredCacheKeys();

            List<string> registeredFileNames;
            List<string> currentCacheFileNames = null;
            foreach(string cacheKey in registeredCacheKeys)
            {
                registeredFileNames = registry.GetRegisteredFileNames(cacheKey);
                if(cacheContent.TryGetValue(cacheKey, out currentCacheFileNames))
                {
                    // GetRegisteredFileNames returns a new list, so removing the names still on
                    // disk here leaves the registry itself unchanged.
                    registeredFileNames.RemoveAll(fileName => currentCacheFileNames.Contains(fileName));
                    if(registeredFileNames.Count > 0)
                    {
                        registryDirtyEntries.Add(cacheKey, new List<string>(registeredFileNames));
                    }
                }
                else
                {
                    registryDirtyEntries.Add(cacheKey, new List<string>(registeredFileNames));
                }
            }
            DPBaseCacherLogHelper.Log("Registry drity entries", registryDirtyEntries);
            return registryDirtyEntries;
        }

        //method: cache content
        private void ClearOutdatedCacheContent()
        {
            // The registry drops entries older than its cutoff and reports them, and each reported
            // file is then deleted from disk. A failed delete is only logged, so that file stays
            // on disk unregistered and RegisterMissingCacheContent registers it again with a fresh
            // timestamp.
            DPBaseCacherLogHelper.Log("Removing outdated files");
            Dictionary<string, List<string>> removedOutdatedEntries = null;
            registry.ClearOutdatedEntries(out removedOutdatedEntries);

            foreach(KeyValuePair<string, List<string>> removedFile in removedOutdatedEntries)
            {
                foreach(string fileName in removedFile.Value)
                {
                    RemoveFileFromCache(removedFile.Key, fileName);
                }
            }
        }

        /// <summary>
        /// Scans the cache root: each subfolder name is a cache key and each .dpc file in it a file
        /// name without the extension, e.g. DPBaseCacher/icons/a.dpc gives icons:[a]. Files lying
        /// directly in the root are not looked at, and a missing root gives an empty result.
        /// </summary>
        private Dictionary<string, List<string>> ReadCacheContent()
        {
            DPBaseCacherLogHelper.Log("Reading cache content");
            Dictionary<string, List<string>> cacheContent = new Dictionary<string, List<string>>();
            
            string cacheRootPath = GetCacheRootPath();
            DirectoryInfo cacheRootDirectory = new DirectoryInfo(cacheRootPath);

            if(cacheRootDirectory.Exists)
            {
                List<DirectoryInfo> cacheDirectoryList = new List<DirectoryInfo>(cacheRootDirectory.GetDirectories());
                List<FileInfo> fileInfoList = new List<FileInfo>();
                List<string> fileNameList = new List<string>();
                foreach(DirectoryInfo cacheDirectory in cacheDirectoryList)
                {
                    // fileInfoList and fileNameList are reused for each folder and cleared at the
                    // end of the loop, so each key receives a copy holding just its own names.
                    fileInfoList.AddRange(cacheDirectory.GetFiles("*" + CacheFileExtension));
                    if(fileInfoList.Count > 0)
                    {
                        foreach(FileInfo fileInfo in fileInfoList)
                        {
                            //NOTE - removing the cache extension info from the file name
                            fileNameList.Add(fileInfo.Name.Substring(0, fileInfo.Name.Length - CacheFileExtension.Length));
                        }
                        cacheContent.Add(cacheDirectory.Name, new List<string>(fileNameList));
                    }
                    else
                    {
                        // A folder with no .dpc files is deleted; the non-recursive Delete throws
                        // when the folder still holds other files, and that failure is only
                        // logged.
                        try
                        {
                            cacheDirectory.Delete();
                        }
                        catch
                        {
                            DPBaseCacherLogHelper.Log("Unable to remove an empty directory from the cache content. Directory name: " + cacheDirectory.Name);
                        }
                    }
                    fileInfoList.Clear();
                    fileNameList.Clear();
                }
            }

            DPBaseCacherLogHelper.Log("Following cache content was found", cacheContent);
            return cacheContent;
        }

        //monos: events
        private void OnApplicationPause(bool pauseStatus)
        {
            // Registry changes are kept in memory; when the app is paused and something changed
            // since the last save, the registry is written to PlayerPrefs.
            if(pauseStatus)
            {
                DPBaseCacherLogHelper.Log("Application pause, trying to save registry.");
                if(!registry.IsRegistrySaved)
                {
                    registry.SaveRegistry();
                }
            }
        }

        //methods: cache handling
        private bool RemoveFileFromCache(string cacheKey, string fileName)
        {
            // Returns false when the key or name is empty, which gives an empty path, or when the
            // delete throws; FileInfo.Delete does not throw for a file that does not exist, so
            // that case counts as success.
            DPBaseCacherLogHelper.Log("Removing a cached file.\n Cache key: " + cacheKey + "\n File name: " + fileName);

            bool succeeded = false;
            string cacheFilePath = GetCacheFilePath(cacheKey, fileName);

            if(!string.IsNullOrEmpty(cacheFilePath))
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(cacheFilePath);
                    fileInfo.Delete();

                    succeeded = true;
                }
                catch
                {
                    DPBaseCacherLogHelper.Log("Unable to remove a cached file.\n Cache key: " + cacheKey + "\n File name: " + fileName);
                }
            }
            return succeeded;
        }

        public bool WriteToCache(string cacheKey, string fileName, byte[] fileBytes)
        {
            // fileBytes must not be null, since its Length is read for the log before anything
            // else. The registry entry is added or refreshed only after the file is on disk, so a
            // failed write leaves the registry as it was.
            DPBaseCacherLogHelper.Log("Writing to cache.\n Cache key: " + cacheKey + "\n File name: " + fileName + "\n Bytes: " + fileBytes.Length);
            bool succeeded = WriteFileToCache(cacheKey, fileName, fileBytes);
            if(succeeded)
            {
                registry.UpdateEntry(cacheKey, fileName);
            }
            return succeeded;
        }

        private bool WriteFileToCache(string cacheKey, string fileName, byte[] fileBytes)
        {
            bool succeeded = false;
            string cacheFilePath = GetCacheFilePath(cacheKey, fileName);

            if(!string.IsNullOrEmpty(cacheFilePath))
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(cacheFilePath);
                    // An existing file is deleted before it is recreated, and a missing key folder
                    // is created first; FileInfo.Create then opens a new empty file for the bytes.
                    // Any exception on the way is logged and reported as false.
                    if(fileInfo.Directory.Exists)
                    {
                        if(fileInfo.Exists)
                        {
                            DPBaseCacherLogHelper.Log("Deleting previously cached file.\n Cache key: " + cacheKey + "\n File name: " + fileName + "\n Bytes: " + fileBytes.Length);
                            fileInfo.Delete();
                        }
                    }
                    else
                    {
                        fileInfo.Directory.Create();
                    }
                    FileStream outputStream = fileInfo.Create();
                    outputStream.Write(fileBytes, 0, fileBytes.Length);
                    outputStream.Dispose();
                    
                    succeeded = true;
                }
                catch
                {
                    DPBaseCacherLogHelper.Log("Unable to write a file to cache.\n Cache key: " + cacheKey + "\n File name: " + fileName + "\n Bytes: " + fileBytes.Length);
                }
            }
            return succeeded;
        }

        public bool ReadFromCache(string cacheKey, string fileName, Action<byte[]> OnReadComplete)
        {
            // Returns true once a read has been started, not when the bytes are in hand:
            // OnReadComplete is called later from a coroutine, and not at all if the load fails. A
            // pair missing from the registry or from disk returns false at once without calling
            // the callback.
            DPBaseCacherLogHelper.Log("Reading from cache.\n Cache key: " + cacheKey + "\n File name: " + fileName);

            bool succeeded = false;
            if(IsCached(cacheKey, fileName))
            {
                succeeded = ReadFileFromCache(cacheKey, fileName, OnReadComplete);
                if(succeeded)
                {
                    // Refreshing the timestamp on each read keeps files that are in use from
                    // falling before the registry's outdated cutoff.
                    registry.UpdateEntry(cacheKey, fileName);
                }
            }
            return succeeded;
        }

        private bool ReadFileFromCache(string cacheKey, string fileName, Action<byte[]> OnReadComplete)
        {
            bool succeeded = false;
            string cacheFilePath = "file:///" + GetCacheFilePath(cacheKey, fileName);

            if(!string.IsNullOrEmpty(cacheFilePath))
            {
                // DPBaseTask starts the coroutine at once, since autoStart defaults to true.
                new DPBaseTask(ReadFileRoutine(cacheFilePath, OnReadComplete));
                
                succeeded = true;
            }
            return succeeded;
        }

        private IEnumerator ReadFileRoutine(string filePath, Action<byte[]> OnReadComplete)
        {
            // Yielding the WWW suspends the routine until the load finishes; an empty error string
            // means success, and the callback then receives the whole file's bytes.
            WWW fileRequest = new WWW(filePath);
            yield return fileRequest;

            if(string.IsNullOrEmpty(fileRequest.error))
            {
                DPBaseCacherLogHelper.Log("Returning a cached file.\n Bytes: " + fileRequest.bytesDownloaded + "\n File path: " + fileRequest.url);
                if(OnReadComplete != null)
                {
                    OnReadComplete(fileRequest.bytes);
                }
            }
            else
            {
                DPBaseCacherLogHelper.Log("Error occurred while reading a cached file.\n File path: " + fileRequest.url + "\n Error returned: " + fileRequest.error);
            }
        }

        public bool IsCached(string cacheKey, string fileName)
        {
            // True only when the registry lists the pair and the file also exists on disk; an
            // empty key or name gives an empty path and therefore false.
            bool isCached = false;
            if(registry.IsEntryRegistered(cacheKey, fileName))
            {
                string cacheFilePath = GetCacheFilePath(cacheKey, fileName);
                if(!string.IsNullOrEmpty(cacheFilePath))
                {
                    isCached = File.Exists(cacheFilePath);
                }
            }
            return isCached;
        }

        private string GetCacheFilePath(string cacheKey, string fileName)
        {
            // Builds root/key/name.dpc, e.g. key icons and name a give
            // persistentDataPath/DPBaseCacher/icons/a.dpc. Returns an empty string when either
            // part is null or empty, which RemoveFileFromCache, WriteFileToCache and IsCached
            // check before touching the disk.
            StringBuilder builder = new StringBuilder();
            if(!string.IsNullOrEmpty(cacheKey) && !string.IsNullOrEmpty(fileName))
            {
                builder.Append(GetCacheRootPath());
                builder.Append(Path.DirectorySeparatorChar);
                builder.Append(cacheKey);
                builder.Append(Path.DirectorySeparatorChar);
                builder.Append(fileName);
                builder.Append(CacheFileExtension);
            }
            return builder.ToString();
        }

        private string GetCacheRootPath()
        {
            // Root folder of the cache; Application.persistentDataPath is Unity's per-app folder
            // that is kept between runs.
            return Path.Combine(Application.persistentDataPath, cacherName);
        }
        
    }
}
