/*
 * Replaces a UI Text label's own text with a translation from the language manager, using that
 * text as the lookup key and the subclass's module key as the table. With autoLocalize on, Start
 * subscribes to the manager's module-loaded event and translates at once if the module is already
 * loaded. Otherwise the handler translates when a matching module loads. OnDestroy drops the
 * subscription.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.Base.Language
{
    /// <summary>
    /// 多国语言文本片段基类
    ///  DPBaseLanguageTextSnippet.cs   DRATEREX.Base.Language.TextSnippet
    /// </summary>
    [RequireComponent(typeof(Text))]
    public abstract class DPBaseLanguageTextSnippet : MonoBehaviour
    {
        /// <summary>
        /// 是否自定义设置
        /// </summary>
        [SerializeField]
        protected bool isCustomLocalization;

        /// <summary>
        /// 是否自动翻译
        /// </summary>
        [SerializeField]
        protected bool autoLocalize;

        /// <summary>
        /// UI组件
        /// </summary>
        protected Text text;

        /// <summary>
        /// 需子类实现,获取多国语言模块标识符
        /// </summary>
        protected abstract string GetModuleKey();

        #region 实现组件初始化

        /// <summary>
        /// 主动调用(子类)
        /// </summary>
        protected virtual void Start()
        {
            // RequireComponent ensures a Text exists on this object, and Localize depends on this
            // cached reference.
            text = GetComponent<Text>();
            //自动翻译
            if (autoLocalize)
            {
                // Removing before adding means a repeated Start never registers the handler twice,
                // which would run Localize twice per load event.
                DPBaseLanguageManager.Instance.OnModuleLanguageLoaded -= OnModuleLanguageLoaded;
                DPBaseLanguageManager.Instance.OnModuleLanguageLoaded += OnModuleLanguageLoaded;
                //若模块翻译表已加载,则进行翻译
                if (DPBaseLanguageManager.Instance.IsModuleLanguageLoaded(GetModuleKey()))
                {
                    Localize();
                }
            }
        }

        /// <summary>
        /// 主动调用(子类)
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Without this, the manager would keep calling the handler on a destroyed component.
            DPBaseLanguageManager.Instance.OnModuleLanguageLoaded -= OnModuleLanguageLoaded;
        }

        /// <summary>
        /// 设置模块语言表加载完成时的回调
        /// </summary>
        /// <param name="moduleKey"></param>
        protected virtual void OnModuleLanguageLoaded(string moduleKey)
        {
            //模块翻译表若与当前脚本匹配,则进行翻译
            if (GetModuleKey() == moduleKey)
            {
                Localize();
            }
        }

        #endregion

        /// <summary>
        /// 进行翻译
        /// </summary>
        public virtual void Localize()
        {
            // The label's current text is passed as the lookup key, with isCustomLocalization
            // forwarded unchanged.
            text.text = DPBaseLanguageManager.Instance.GetModuleLocalizedText(GetModuleKey(), text.text, isCustomLocalization);
        }
    }
}
