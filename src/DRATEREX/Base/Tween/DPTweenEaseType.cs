namespace DRATEREX.Base.Tween
{
    /// <summary>
    /// The ease curves a tween can follow (see DPTweenEasing).
    /// LinearNone comes first: it is the ease of a motion that names none.
    /// </summary>
    public enum DPTweenEaseType
    {
        LinearNone,
        LinearEaseIn,
        LinearEaseOut,
        LinearEaseInOut,
        BackIn,
        BackOut,
        BackInOut,
        BounceIn,
        BounceOut,
        BounceInOut,
        CircularIn,
        CircularOut,
        CircularInOut,
        CubicIn,
        CubicOut,
        CubicInOut,
        ElasticIn,
        ElasticOut,
        ElasticInOut,
        ExpoIn,
        ExpoOut,
        ExpoInOut,
        QuadIn,
        QuadOut,
        QuadInOut,
        QuartIn,
        QuartOut,
        QuartInOut,
        QuintIn,
        QuintOut,
        QuintInOut,
        SineIn,
        SineOut,
        SineInOut,
        StrongIn,
        StrongOut,
        StrongInOut
    }
}
