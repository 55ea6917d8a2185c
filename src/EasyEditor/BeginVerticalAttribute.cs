namespace EasyEditor
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Use this attribute to wrap a series of variables in a vertical group. To stop the wrap, use EndVerticalAttribute.
    /// 生成垂直组件
    /// </summary>
    /// <example>
    /// Use [BeginVertical] to open a vertical group and use [EndVertical] to close it.
    /// <code>
    /// [BeginVertical]
    /// public string myString;
    /// public int myNumber;
    /// public UnityEngine.Object myObject;
    /// [EndVertical]
    /// </code>
    /// </example>
    [System.Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class BeginVerticalAttribute : Attribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BeginVerticalAttribute()
        {

        }
    }
}
