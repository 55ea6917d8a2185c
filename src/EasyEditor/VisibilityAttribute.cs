/*
 * Attribute for a field or method holding either an id with a value or a method name; each
 * constructor sets only its own fields, leaving the others empty or null.
 */
using UnityEngine;
using System;

namespace EasyEditor
{
	[Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class VisibilityAttribute : Attribute
	{
		public string id = string.Empty;
		public object value;
		public string method = string.Empty;

		public VisibilityAttribute(string id, object value)
		{
			this.id = id;
			this.value = value;
		}

		public VisibilityAttribute(string method)
		{
			this.method = method;
		}
		
		public VisibilityAttribute()
		{
		}
	}
}
