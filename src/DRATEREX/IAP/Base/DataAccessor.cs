/*
 * Keeps the item database's JSON in a file under the persistent data path, with a keyed hash of it
 * on the first line. Data whose hash no longer matches was altered outside the game: the
 * altered-action is called and nothing is loaded.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace DRATEREX.IAP.Base
{
    public interface IDataAccessor
    {
        void SetDataAlteredAction(Action onDataAltered);
        bool DataExists();
        string LoadData();
        void SaveData(string json);
    }

    public class DataAccessor : IDataAccessor
    {
        private const string FileLocation = "DPIAP/itemDatabase.dat";
        private Action _onDataAltered;

        private static string FilePath => Path.Combine(Application.persistentDataPath, FileLocation);

        public void SetDataAlteredAction(Action onDataAltered) => _onDataAltered = onDataAltered;

        public bool DataExists() => File.Exists(FilePath);

        public string LoadData()
        {
            var text = File.ReadAllText(FilePath);
            var lineEnd = text.IndexOf('\n');
            var json = lineEnd < 0 ? string.Empty : text.Substring(lineEnd + 1);
            if (lineEnd < 0 || text.Substring(0, lineEnd) != Hash(json))
            {
                _onDataAltered?.Invoke();
                return null;
            }

            return json;
        }

        public void SaveData(string json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, Hash(json) + "\n" + json);
        }

        private static string Hash(string json)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Application.identifier)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(json)));
            }
        }
    }
}
