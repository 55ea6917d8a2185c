/*
 * Hook that the serializer calls on an object of a type it accepts: before the object is
 * serialized and after it is deserialized.
 */
using System;

namespace DRATEREX.Base.FullSerializer {
    public abstract class fsObjectProcessor {
        public abstract bool CanProcess(Type type);

        public virtual void OnBeforeSerialize(Type storageType, object instance) {
        }

        public virtual void OnAfterDeserialize(Type storageType, object instance) {
        }
    }
}
