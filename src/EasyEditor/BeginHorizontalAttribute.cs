/*
 * Empty marker attribute for a field or method; it carries no settings.
 */
using UnityEngine;
using System;

namespace EasyEditor
{
	[Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class BeginHorizontalAttribute : Attribute
	{
	}
	
}
