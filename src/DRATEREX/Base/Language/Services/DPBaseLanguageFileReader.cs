using System;
using System.Collections;
using System.Collections.Generic;
using DRATEREX.Base.FullSerializer;
using UnityEngine;

namespace DRATEREX.Base.Language.Services
{
    /// <summary>
    /// Reads a module's language file, the Resources text asset Languages/[module key]/[language]: a JSON object
    /// whose "standard" and "custom" objects map each English text to its translation. The file is read on a
    /// later frame, and the reader always calls back with both tables, empty when the file or a table is missing
    /// or unreadable.
    /// </summary>
    public class DPBaseLanguageFileReader
    {
        private const string LanguageFolder = "Languages/";
        private const string StandardTableKey = "standard";
        private const string CustomTableKey = "custom";

        private readonly List<string> modulesBeingRead = new List<string>();

        public bool IsReadingLanguageFile(string moduleKey)
        {
            return this.modulesBeingRead.Contains(moduleKey);
        }

        public void ReadLanguageFile(string moduleKey, DPBaseLanguage language, Action<string, Dictionary<string, string>[]> OnReadComplete)
        {
            this.modulesBeingRead.Add(moduleKey);
            new DPBaseTask(ReadLanguageFileRoutine(moduleKey, language, OnReadComplete));
        }

        private IEnumerator ReadLanguageFileRoutine(string moduleKey, DPBaseLanguage language, Action<string, Dictionary<string, string>[]> OnReadComplete)
        {
            ResourceRequest request = Resources.LoadAsync<TextAsset>(LanguageFolder + moduleKey + "/" + language);
            yield return request;

            Dictionary<string, string>[] languageTables = { new Dictionary<string, string>(), new Dictionary<string, string>() };
            TextAsset languageFile = request.asset as TextAsset;
            if (languageFile != null)
            {
                Dictionary<string, Dictionary<string, string>> fileTables = null;
                fsData data;
                if (fsJsonParser.Parse(languageFile.text, out data).Succeeded &&
                    new fsSerializer().TryDeserialize(data, ref fileTables).Succeeded && fileTables != null)
                {
                    fileTables.TryGetValue(StandardTableKey, out languageTables[0]);
                    fileTables.TryGetValue(CustomTableKey, out languageTables[1]);
                    languageTables[0] = languageTables[0] ?? new Dictionary<string, string>();
                    languageTables[1] = languageTables[1] ?? new Dictionary<string, string>();
                }
                else
                {
                    DPLogger.LogWarning(typeof(DPBaseLanguageFileReader).Name, "The language file of " + moduleKey + " could not be read: " + languageFile.name);
                }
            }

            this.modulesBeingRead.Remove(moduleKey);
            OnReadComplete(moduleKey, languageTables);
        }
    }
}
