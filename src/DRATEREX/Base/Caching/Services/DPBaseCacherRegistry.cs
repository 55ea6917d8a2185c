/*
 * Keeps, per cache key, the file names stored under it and the last time each was written or read,
 * and persists that map as JSON in PlayerPrefs through FullSerializer. One instance is shared
 * through Instance: callers load it once, then add, refresh, remove and query entries, and changes
 * clear IsRegistrySaved until SaveRegistry writes the map back. Entries stamped before a cutoff
 * fixed at construction, 14 days earlier, can be stripped with ClearOutdatedEntries, which reports
 * what it removed so the caller can delete the matching files.
 */
using System;
using System.Collections.Generic;

using DRATEREX.Base.FullSerializer;

using UnityEngine;

namespace DRATEREX.Base.Caching.Services
{
    /// <summary>
    /// Holds no knowledge of the files themselves; keeping the map in step with the disk is left to
    /// the caller.
    /// </summary>
    public class DPBaseCacherRegistry
    {
        //members: instances
        private static DPBaseCacherRegistry instance;
        private fsSerializer fullSerializer;
        /// <summary>
        /// cacheKey → (fileName → last write or read time); the Remove and ClearOutdatedEntries
        /// methods drop an inner dictionary once it is empty.
        /// </summary>
        private Dictionary<string, Dictionary<string, DateTime>> registryCollection;
        
        //members: caching utilities
        private DateTime dateOutdated;
        /// <summary>
        /// Starts true because nothing has changed yet; set false by changes to the map and true
        /// again by a successful SaveRegistry.
        /// </summary>
        private bool isRegistrySaved = true;

        //constructor
        private DPBaseCacherRegistry()
        {
            fullSerializer = new fsSerializer();
            registryCollection = new Dictionary<string, Dictionary<string, DateTime>>();

            // The cutoff is taken once, so entries stamped during this session are never before it
            // and only timestamps loaded from earlier runs can be outdated. Example: started on
            // day 20, the cutoff is day 6, so an entry last used on day 5 is outdated.
            dateOutdated = DateTime.Now.AddDays(-14d);
        }

        //property: accessors
        public static DPBaseCacherRegistry Instance
        {
            get
            {
                // The first access builds an empty registry; LoadRegistry must be called to fill
                // it from PlayerPrefs.
                if(instance == null)
                {
                    instance = new DPBaseCacherRegistry();
                }
                return instance;
            }
        }

        public bool IsRegistrySaved                 { get { return isRegistrySaved; } }

        //methods: registry handling
        private string GetPrefsKey()
        {
            // The full type name of this class is the PlayerPrefs key, so moving or renaming the
            // class would leave a stored registry unread.
            return typeof(DPBaseCacherRegistry).ToString();
        }

        private void EraseRegistry()
        {
            DPBaseCacherLogHelper.Log("Erasing registry");
            registryCollection = new Dictionary<string, Dictionary<string, DateTime>>();
            // Clears both the in-memory map and the stored copy, so a stored value that failed to
            // load is not read again.
            PlayerPrefs.DeleteKey(GetPrefsKey());
        }

        public bool LoadRegistry()
        {
            DPBaseCacherLogHelper.Log("Trying to load registry from prefs");
            bool succeeded = false;
            // Returns false, with the map untouched, when PlayerPrefs holds no registry.
            if(PlayerPrefs.HasKey(GetPrefsKey()))
            {
                string registryString = PlayerPrefs.GetString(GetPrefsKey());
                fsData deserializationResults = null;
                fsResult result = fsResult.Success;
                // Adding fsResult values merges them, so the result fails if either parsing or
                // deserialization fails.
                result += fsJsonParser.Parse(registryString, out deserializationResults);
                result += fullSerializer.TryDeserialize(deserializationResults, ref registryCollection);

                succeeded = result.Succeeded;
                if(succeeded)
                {
                    DPBaseCacherLogHelper.Log("Registry loaded", registryCollection);
                }
                else
                {
                    DPBaseCacherLogHelper.Log("Loading registry failed");
                    // On a bad stored value the registry is wiped and marked unsaved, so the map
                    // rebuilt by the caller is written on the next save.
                    EraseRegistry();
                    isRegistrySaved = false;
                }
            }

            return succeeded;
        }

        public bool SaveRegistry()
        {
            DPBaseCacherLogHelper.Log("Saving registry", registryCollection);
            
            bool succeeded = false;
            fsData serializationResults = null;
            // Writes the map as pretty-printed JSON and calls PlayerPrefs.Save so it is stored at
            // once; if serialization fails, nothing is written and IsRegistrySaved keeps its
            // value.
            if(fullSerializer.TrySerialize(registryCollection, out serializationResults).Succeeded)
            {
                string registryAsString = fsJsonPrinter.PrettyJson(serializationResults);
                PlayerPrefs.SetString(GetPrefsKey(), registryAsString);
                PlayerPrefs.Save();

                isRegistrySaved = true;
                succeeded = true;
            }

            return succeeded;
        }

        public void UpdateEntry(string cacheKey, string fileName)
        {
            // Adds the pair or resets its timestamp to now; this is what keeps a file in use from
            // becoming outdated.
            DPBaseCacherLogHelper.Log("Updating registry.\n Cache key: " + cacheKey + "\n File name: " + fileName);
            Dictionary<string, DateTime> cacheFileCollection;
            if(registryCollection.TryGetValue(cacheKey, out cacheFileCollection))
            {
                cacheFileCollection[fileName] = DateTime.Now;
            }
            else
            {
                registryCollection.Add(cacheKey, new Dictionary<string, DateTime> { { fileName, DateTime.Now } });
            }
            isRegistrySaved = false;
        }

        public void UpdateEntry(string cacheKey, List<string> fileNames)
        {
            // Applies the same stamp to each name, creating the key's inner dictionary when
            // absent; an empty list still leaves an empty inner dictionary for a new key.
            DPBaseCacherLogHelper.Log("Updating registry.\n Cache key: " + cacheKey + "\n File names: ", fileNames);
            Dictionary<string, DateTime> cacheFileCollection;
            if(!registryCollection.TryGetValue(cacheKey, out cacheFileCollection))
            {
                cacheFileCollection = new Dictionary<string, DateTime>();
                registryCollection.Add(cacheKey, cacheFileCollection);
            }
            foreach(string fileName in fileNames)
            {
                cacheFileCollection[fileName] = DateTime.Now;
            }
            isRegistrySaved = false;
        }

        public void UpdateEntry(Dictionary<string, List<string>> entries)
        {
            // Applies the list overload per key, e.g. to register a whole disk scan.
            foreach(KeyValuePair<string, List<string>> dirtyEntry in entries)
            {
                UpdateEntry(dirtyEntry.Key, dirtyEntry.Value);
            }
        }

        public void RemoveEntry(string cacheKey, string fileName)
        {
            // Marks the registry unsaved whenever the key exists, even if the name was not in it;
            // a key left with no names is dropped.
            DPBaseCacherLogHelper.Log("Removing from registry.\n Cache key: " + cacheKey + "\n File name: " + fileName);
            Dictionary<string, DateTime> cacheFileCollection;
            if(registryCollection.TryGetValue(cacheKey, out cacheFileCollection))
            {
                cacheFileCollection.Remove(fileName);
                if(cacheFileCollection.Count == 0)
                {
                    registryCollection.Remove(cacheKey);
                }
                isRegistrySaved = false;
            }
        }

        public void RemoveEntry(string cacheKey, List<string> fileNames)
        {
            // Removes each name and drops the key once empty; an unknown key changes nothing and
            // keeps the saved flag as it was.
            DPBaseCacherLogHelper.Log("Removing from registry.\n Cache key: " + cacheKey + "\n File names: ", fileNames);
            Dictionary<string, DateTime> cacheFileCollection;
            if(registryCollection.TryGetValue(cacheKey, out cacheFileCollection))
            {
                foreach(string fileName in fileNames)
                {
                    cacheFileCollection.Remove(fileName);
                }
                if(cacheFileCollection.Count == 0)
                {
                    registryCollection.Remove(cacheKey);
                }
                isRegistrySaved = false;
            }
        }

        public void RemoveEntry(Dictionary<string, List<string>> entries)
        {
            foreach(KeyValuePair<string, List<string>> dirtyEntry in entries)
            {
                RemoveEntry(dirtyEntry.Key, dirtyEntry.Value);
            }
        }

        //methods: caching utilities
        public bool IsEntryRegistered(string cacheKey, string fileName)
        {
            // True only when both the key and the name are present.
            bool registered = false;
            Dictionary<string, DateTime> cacheFileCollection;
            if(registryCollection.TryGetValue(cacheKey, out cacheFileCollection))
            {
                registered = cacheFileCollection.ContainsKey(fileName);
            }
            return registered;
        }

        public bool IsEntryRegistered(string cacheKey, List<string> fileNames, out List<string> notRegisteredFileNames)
        {
            // Returns true only when the key exists and every name is registered;
            // notRegisteredFileNames gets the missing names, or a copy of all names when the key
            // is unknown. An empty list gives true for a known key but false, with an empty out
            // list, for an unknown one.
            bool registered = false;
            notRegisteredFileNames = new List<string>();
            Dictionary<string, DateTime> cacheFileCollection;
            if(registryCollection.TryGetValue(cacheKey, out cacheFileCollection))
            {
                foreach(string fileName in fileNames)
                {
                    //we found a non-registered file name, add to the out param collection
                    if(!cacheFileCollection.ContainsKey(fileName))
                    {
                        notRegisteredFileNames.Add(fileName);
                    }
                }
                registered = notRegisteredFileNames.Count == 0;
            }
            else
            {
                notRegisteredFileNames = new List<string>(fileNames);
            }
            return registered;
        }

        public bool IsEntryRegistered(Dictionary<string, List<string>> entries, out Dictionary<string, List<string>> notRegisteredEntries)
        {
            // Collects, per key, the names the registry lacks, leaving out keys with nothing
            // missing. Example: registry icons:{a} with input icons:[a,b] gives icons:[b] and
            // returns false.
            notRegisteredEntries = new Dictionary<string, List<string>>();
            List<string> notRegisteredFileNames;
            foreach(KeyValuePair<string, List<string>> entry in entries)
            {
                if(!IsEntryRegistered(entry.Key, entry.Value, out notRegisteredFileNames))
                {
                    //we found non-registered file names for this cache key, add them to the out parameter
                    notRegisteredEntries.Add(entry.Key, new List<string>(notRegisteredFileNames));
                }
            }
            return notRegisteredEntries.Count == 0;
        }

        public void ClearOutdatedEntries(out Dictionary<string, List<string>> removedOutdatedEntries)
        {
            // Works in two passes: outdated names are collected per key and removed from that
            // key's inner dictionary after its walk, and keys left empty are removed after the
            // outer loop, since removing from registryCollection inside its own foreach would
            // throw. The out map reports every removed key/name pair so the caller can delete
            // those files.
            DPBaseCacherLogHelper.Log("Trying to remove outdated entries from registry");
            
            removedOutdatedEntries = new Dictionary<string, List<string>>();
            List<string> entriesToRemove = new List<string>();
            List<string> removedFiles = new List<string>();

            DateTime entryDate;
            foreach(KeyValuePair<string, Dictionary<string, DateTime>> entries in registryCollection)
            {
                Dictionary<string, DateTime> values = entries.Value;
                
                foreach(KeyValuePair<string, DateTime> value in values)
                {
                    entryDate = value.Value;
                    if(AssertDateOutdated(entryDate))
                    {
                        removedFiles.Add(value.Key);
                    }
                }

                if(removedFiles.Count > 0)
                {
                    removedOutdatedEntries.Add(entries.Key, new List<string>(removedFiles));
                    foreach(string removedFile in removedFiles)
                    {
                        values.Remove(removedFile);
                    }
                    if(values.Count == 0)
                    {
                        entriesToRemove.Add(entries.Key);
                    }
                    if(isRegistrySaved)
                    {
                        isRegistrySaved = false;
                    }
                    // removedFiles is reused for each key, so it is cleared once its contents are
                    // copied into the out map.
                    removedFiles.Clear();
                }
            }

            foreach(string key in entriesToRemove)
            {
                registryCollection.Remove(key);
            }

            DPBaseCacherLogHelper.Log("Removed outdated entries", removedOutdatedEntries);
        }

        private bool AssertDateOutdated(DateTime date)
        {
            // Strictly earlier than the cutoff; a timestamp equal to it is kept.
            return DateTime.Compare(date, dateOutdated) < 0;
        }

        public List<string> GetRegisteredCacheKeys()
        {
            // Returns a new list, so the caller may change it without touching the registry.
            List<string> registeredCacheKeys = new List<string>();
            foreach(KeyValuePair<string, Dictionary<string, DateTime>> entry in registryCollection)
            {
                registeredCacheKeys.Add(entry.Key);
            }
            return registeredCacheKeys;
        }

        public List<string> GetRegisteredFileNames(string cacheKey)
        {
            // New list of the key's names, empty for an unknown key; GetRegistryDirtyEntries in
            // the cacher removes items from it in place.
            List<string> registeredFileNames = new List<string>();
            Dictionary<string, DateTime> cacheFileCollection;
            if(registryCollection.TryGetValue(cacheKey, out cacheFileCollection))
            {
                foreach(KeyValuePair<string, DateTime> entry in cacheFileCollection)
                {
                    registeredFileNames.Add(entry.Key);
                }
            }
            return registeredFileNames;
        }
    }
}
