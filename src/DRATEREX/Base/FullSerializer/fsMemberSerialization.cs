/*
 * Which members of a type are serialized. Default: public fields (readonly ones too) and the
 * properties that have a setter.
 */
namespace DRATEREX.Base.FullSerializer {
    public enum fsMemberSerialization {
        Default
    }
}
