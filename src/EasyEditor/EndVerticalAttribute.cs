namespace EasyEditor
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Use this attribute to stop wrapping a series of variables that is now in a vertical group. To start the wrap, use BeginVerticalAttribute.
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
    public class EndVerticalAttribute : Attribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EndVerticalAttribute()
        {

        }
    }
}
