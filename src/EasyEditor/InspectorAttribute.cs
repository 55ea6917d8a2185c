/*
 * Marks a field or method for the inspector with group, header, order, id and renderer settings;
 * order defaults to 100 and header display to on.
 */
using UnityEngine;
using System;

namespace EasyEditor
{
	[Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class InspectorAttribute : Attribute
	{
		public bool foldable;
	   
		public string group = string.Empty;
		public string groupDescription = string.Empty;
		public bool displayHeader = true;
		public int order = 100;
		public string id = string.Empty;
		public string rendererType;

		/// <summary>
		/// Builds a new instance on every read, so a caller can change it without affecting other
		/// callers.
		/// </summary>
		public static InspectorAttribute DefaultInspectorAttribute
		{
			get { return new InspectorAttribute(); }
		}
	}
}
