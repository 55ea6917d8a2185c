/*
 * The kinds of value a JSON document holds.
 */
namespace DRATEREX.Base.FullSerializer {
    public enum fsDataType {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }
}
