/*
 * Four integer margins compared by value: Equals matches only an object of the same type with all
 * four edges equal, and both operators forward to it.
 */
using System;

/// <summary>
/// A simple struct for setting webview margins from different edges.
/// </summary>
[Serializable]
public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets (int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
		
	public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return Equals(inset1, inset2);
	}

	public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return !Equals(inset1, inset2);
	}

	/// <summary>
	/// Sums the edges, so equal insets always share a hash; unequal ones may too, as 1,2,3,4 and
	/// 4,3,2,1 both give 10.
	/// </summary>
	public override int GetHashCode ()
	{
		return (top + left + bottom + right).GetHashCode();
	}

	public override bool Equals (object obj)
	{
		if (obj == null || GetType() != obj.GetType())
			return false;

		UniWebViewEdgeInsets insets = (UniWebViewEdgeInsets)obj;
		return top == insets.top && left == insets.left && bottom == insets.bottom && right == insets.right;
	}
}
