/*
 * The kind of a message shown by the inspector next to a field (see MessageAttribute): none, or an
 * info, warning or error box.
 */
namespace EasyEditor
{
    public enum MessageType
    {
        None,
        Info,
        Warning,
        Error
    }
}
