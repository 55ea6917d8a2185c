/*
 * Points the translating label base at the "DPBase" module table, so its lookups use that table.
 */
using UnityEngine;
using DRATEREX.Base;
using DRATEREX.Base.Language;

/// <summary>
/// 翻译解锁家长锁弹窗文本的组件
///  DPBaseLanguageTextSnippetParentsLock.cs
/// </summary>
public class DPBaseLanguageTextSnippetParentsLock : DPBaseLanguageTextSnippet
{
    protected override string GetModuleKey()
    {
        return DPBaseModuleKeys.DPBase;
    }
}
