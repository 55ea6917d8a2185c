/*
 * Turns an IAPItemDatabase into pretty-printed JSON and back with FullSerializer, and leaves the
 * actual reading and writing to a DataAccessor. Load and save errors are logged instead of thrown,
 * so callers only see a null result or no effect.
 */
using System;
using DRATEREX.Base.FullSerializer;
using UnityEngine;

namespace DRATEREX.IAP.Base
{
    /// <summary>
    /// Serializes, deserializes and handles I/O to disk for Store Components.
    /// </summary>
    public class StorageIO
    {
        private readonly IDataAccessor _dataAccessor;

        public StorageIO()
        {
            _dataAccessor = new DataAccessor();
            // The accessor is given a callback that logs a message and quits the application.
            _dataAccessor.SetDataAlteredAction(OnDataAltered);
        }

        private static void OnDataAltered()
        {
            Logger.Log("Data altered. Closing app...");
            Application.Quit();
        }

        public bool HasCache()
        {
            return _dataAccessor.DataExists();
        }

        /// <summary>
        /// Returns null when loading fails or when the result is not an IAPItemDatabase.
        /// </summary>
        public IAPItemDatabase Load()
        {
            var objectFile = LoadObjectFromFile(typeof(IAPItemDatabase));
            return objectFile as IAPItemDatabase;
        }

        public void Save(IAPItemDatabase itemDB)
        {
            SaveObjectToDisk(itemDB);
        }

        private object LoadObjectFromFile(Type type)
        {
            object loadedInstance = null;

            try
            {
                var jsonString = _dataAccessor.LoadData();
                var serializer = new fsSerializer();

                fsData data = fsJsonParser.Parse(jsonString);
                // AssertSuccessWithoutWarnings throws when the result has warnings as well as on
                // failure, so both cases end up in the catch below.
                serializer.TryDeserialize(data, type, ref loadedInstance).AssertSuccessWithoutWarnings();
            }
            catch (Exception e)
            {
                Logger.Log("File loading error: " + e);
            }

            return loadedInstance;
        }

        private void SaveObjectToDisk(object objectToSave)
        {
            try
            {
                // serialize the object into JSON and save to a file
                var serializer = new fsSerializer();
                // The runtime type of the object is passed to the serializer, so the JSON is
                // written for the concrete type.
                serializer.TrySerialize(objectToSave.GetType(), objectToSave, out fsData data).AssertSuccessWithoutWarnings();

                _dataAccessor.SaveData(fsJsonPrinter.PrettyJson(data));
            }
            catch (Exception e)
            {
                // A failed save is only logged; the caller gets no signal that nothing was
                // written.
                Logger.Log("File saving error: " + e);
            }
        }
    }
}
