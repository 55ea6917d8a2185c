/*
 * Keeps per-module text tables for the language detected at startup and translates text keys
 * through them, falling back to the key itself. A lazily created singleton asks a
 * DPBaseLanguageFileReader to read a module's file, and the reader calls back with a default and a
 * custom table that replace any earlier ones. Callbacks from repeated requests made during a read
 * are merged and run after storing, before the OnModuleLanguageLoaded event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DRATEREX.Base.Language.Services;

/// <summary>
/// 相关功能的Manager. 这个类会根据语言设置，自动载入对应的文件到Dictionary中保存起来，并且提供方法来进行文本的本地化
/// </summary>
namespace DRATEREX.Base.Language
{
    public class DPBaseLanguageManager
    {
        private static DPBaseLanguageManager instance = null;
        private static readonly string languageManagerLogTag = "<color=magenta>" + typeof(DPBaseLanguageManager).Name + "</color>";

        /// <summary>
        /// 会在载入完一个module的语言文件后被调用
        /// </summary>
        public event System.Action<string> OnModuleLanguageLoaded;

        private DPBaseLanguage language;
        private DPBaseLanguageFileReader languageFileReader;

        /// <summary>
        /// Default tables, keyed by module key and then by text key, filled from index 0 of the
        /// array the reader returns.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> moduleLanguageDictionaryLookup = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Custom tables from index 1, used when GetModuleLocalizedText is called with isCustom
        /// true.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> moduleLanguageDictionaryLookupCustom = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// 当文件加载完成后, 会根据这个字典里是否有注册的回调来调用相应的回调function
        /// </summary>
        private Dictionary<string, Action> languageLoadCallbackLookup = new Dictionary<string, Action>();

        private DPBaseLanguageManager()
        {
            LogMessage("Initializing");
            // Read once while the singleton is built; nothing in this class changes it later, so
            // every load and lookup uses it.
            this.language = DPBaseLanguageChecker.GetLanguage();
            this.languageFileReader = new DPBaseLanguageFileReader();
            LogMessage("Language is set to " + this.Language);
        }
        public DPBaseLanguage Language
        {
            get
            {
                return this.language;
            }
        }

        public static DPBaseLanguageManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new DPBaseLanguageManager();
                return instance;
            }
        }

        /// <summary>
        /// 判断游戏的语言是不是一个在管理范围内的语言
        /// </summary>
        /// <returns></returns>
        private bool IsLanguageLocalizable()
        {
            // English is the only language left out: for it, loading is skipped and keys come back
            // unchanged.
            return this.language != DPBaseLanguage.English;
        }

        /// <summary>
        /// 通过提供的文本的key和模块名，来获取当前语言版本相应的文本。
        /// 当对应的文本不存在的时候，就会返回原本传进来的文本（key）
        /// </summary>
        /// <param name="moduleKey">模块名称</param>
        /// <param name="text">文本的key</param>
        /// <returns></returns>
        public string GetModuleLocalizedText(string moduleKey, string text, bool isCustom = false)
        {
            string result = text;

            Dictionary<string, string> moduleLocalizations;

            if (IsLanguageLocalizable() &&
                this.GetModuleLoaclizations(moduleKey, isCustom, out moduleLocalizations))
            {
                // TryGetValue sets result to null on a miss, so it is reset to the key; for
                // example a key "Play" absent from the module's table returns "Play".
                if (!moduleLocalizations.TryGetValue(text, out result))
                {
                    result = text;
                }
            }

            return result;
        }

        private bool GetModuleLoaclizations(string moduleKey, bool isCustom, out Dictionary<string, string> moduleLocalizations)
        {
            bool result = false;
            if (isCustom)
            {
                result = this.moduleLanguageDictionaryLookupCustom.TryGetValue(moduleKey, out moduleLocalizations);
            }
            else
            {
                result = this.moduleLanguageDictionaryLookup.TryGetValue(moduleKey, out moduleLocalizations);
            }

            return result;
        }

        public bool IsModuleLanguageLoaded(string moduleKey)
        {
            return this.moduleLanguageDictionaryLookup.ContainsKey(moduleKey);
        }

        /// <summary>
        /// 读取相应模块的语言文件，读取完成后会调用onComplete中的方法
        /// </summary>
        /// <param name="moduleKey"></param>
        /// <param name="OnComplete"></param>
        /// <returns></returns>
        public bool LoadModuleLanguage(string moduleKey, Action OnComplete)
        {
            LogMessage("Loading language files for module with key " + moduleKey);

            bool isLocalizable = IsLanguageLocalizable();

            // Already loaded or English: the callback runs synchronously and no entry is added to
            // languageLoadCallbackLookup.
            if (this.IsModuleLanguageLoaded(moduleKey) || !isLocalizable)
            {
                if (OnComplete != null)
                {
                    OnComplete();
                };
            }
            else
            {
                if (this.languageFileReader.IsReadingLanguageFile(moduleKey))
                {
                    // A read for this module is pending, so the stored callback is combined with
                    // the new one, earlier callers running first, and the entry is removed because
                    // Dictionary.Add below throws on a key already present.
                    OnComplete = this.languageLoadCallbackLookup[moduleKey] + OnComplete;
                    this.languageLoadCallbackLookup.Remove(moduleKey);
                }
                else
                {
                    // Load file and assign to dictionary if finished.
                    this.languageFileReader.ReadLanguageFile(moduleKey, this.language, HandleOnLoadModuleLanguageComplete);
                }
                // Both branches end here, storing the callback that TriggerLanguageLoadCallback
                // runs when the reader finishes.
                this.languageLoadCallbackLookup.Add(moduleKey, OnComplete);
            }

            // Returns false only for English, even though the callback has already run in that
            // case.
            return isLocalizable;
        }

        private void HandleOnLoadModuleLanguageComplete(string moduleKey, Dictionary<string, string>[] languageDictionary)
        {
            LogMessage("Language files loaded for module with key " + moduleKey);
            // 进入这里的时候means过去的语言字典已经被从文件里重新加载了
            // 这也是为什么在执行translate之前有这两个字典的remove调用!
            this.moduleLanguageDictionaryLookup.Remove(moduleKey);
            // Removing first lets a module be reloaded, since Add throws if the key is already
            // there.
            this.moduleLanguageDictionaryLookupCustom.Remove(moduleKey);
            this.moduleLanguageDictionaryLookup.Add(moduleKey, languageDictionary[0]);
            this.moduleLanguageDictionaryLookupCustom.Add(moduleKey, languageDictionary[1]);

            // Per-request callbacks run before the broadcast event.
            this.TriggerLanguageLoadCallback(moduleKey);

            if (this.OnModuleLanguageLoaded != null)
            {
                // Drops handlers whose Unity target object has been destroyed; the null check is
                // repeated because cleaning can remove every handler.
                DPBaseActionCleaner.CleanAction(ref this.OnModuleLanguageLoaded);
                if (this.OnModuleLanguageLoaded != null)
                {
                    this.OnModuleLanguageLoaded(moduleKey);
                }
            }
        }

        private void TriggerLanguageLoadCallback(string moduleKey)
        {
            Action onModuleLanguageLoaded = null;
            if (this.languageLoadCallbackLookup.TryGetValue(moduleKey, out onModuleLanguageLoaded) &&
                onModuleLanguageLoaded != null)
            {
                onModuleLanguageLoaded();
            }
        }

        private static void LogMessage(string message)
        {
            DPLogger.Log(languageManagerLogTag, message);
        }
    }
}
