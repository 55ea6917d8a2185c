/*
 * Base of every converter: turns one value into fsData and back, for the serializer it belongs to.
 */
using System;

namespace DRATEREX.Base.FullSerializer {
    public abstract class fsBaseConverter {
        /// <summary>
        /// The serializer that uses this converter; set when the converter is registered.
        /// </summary>
        public fsSerializer Serializer;

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        /// <summary>
        /// The object that TryDeserialize fills. Converters that build the value themselves need
        /// none and return null.
        /// </summary>
        public virtual object CreateInstance(fsData data, Type storageType) {
            return null;
        }

        protected fsResult CheckType(fsData data, fsDataType type) {
            if (data.Type != type)
                return fsResult.Fail("Expected " + type + " but got " + data.Type + ": " + data);
            return fsResult.Success;
        }
    }
}
