namespace DRATEREX.Base.Tween
{
    /// <summary>
    /// The strong ease is the quintic curve: EaseIn, EaseOut and EaseInOut are CsQuint's.
    /// </summary>
    internal class CsStrong : CsQuint
    {
    }
}
