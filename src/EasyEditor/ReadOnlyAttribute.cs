/*
 * Marks a serialized field so that a property drawer for this attribute shows it greyed out in the
 * inspector: visible, but not editable by hand.
 */
namespace EasyEditor
{
    using UnityEngine;

    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
