/*
 * Attribute attaching a text and a MessageType to a field or method; method, id and value are set
 * by name, and the one-argument constructor fills only the text.
 */
using UnityEngine;
using System;

namespace EasyEditor
{
	[Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class MessageAttribute : Attribute
	{
		public string text = string.Empty;
		public MessageType messageType;
		public string method = string.Empty;
		public object value;
		public string id = string.Empty;
	
		public MessageAttribute(string text)
		{
			this.text = text;
		}
		
		public MessageAttribute()
		{
		}
	}
}
