/*
 * Turns objects into fsData and back. The converter is picked by type: single values, then
 * collections, then any other object member by member (fsReflectedConverter). Processors that
 * accept the type are called before an object is serialized and after it is deserialized.
 */
using System;
using System.Collections.Generic;
using DRATEREX.Base.FullSerializer.Internal;

namespace DRATEREX.Base.FullSerializer {
    public class fsSerializer {
        public fsConfig Config = new fsConfig();

        private readonly List<fsConverter> _converters = new List<fsConverter> {
            new fsPrimitiveConverter(), new fsCollectionConverter(), new fsReflectedConverter()
        };

        private readonly List<fsObjectProcessor> _processors = new List<fsObjectProcessor> {
            new fsSerializationCallbackReceiverProcessor()
        };

        // Converters by the type they serve, or by their own type when a caller names one.
        private readonly Dictionary<Type, fsBaseConverter> _cachedConverters = new Dictionary<Type, fsBaseConverter>();

        public fsSerializer() {
            foreach (var converter in _converters) converter.Serializer = this;
        }

        public fsResult TrySerialize<T>(T instance, out fsData data) {
            return TrySerialize(typeof(T), null, instance, out data);
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data) {
            return TrySerialize(storageType, null, instance, out data);
        }

        public fsResult TrySerialize(Type storageType, Type overrideConverterType, object instance, out fsData data) {
            data = new fsData();
            if (instance == null) return fsResult.Success;
            var type = instance.GetType();
            var converter = GetConverter(type, overrideConverterType);
            if (converter == null) return fsResult.Fail("No converter for " + type);

            foreach (var processor in _processors) {
                if (processor.CanProcess(type)) processor.OnBeforeSerialize(storageType, instance);
            }

            return converter.TrySerialize(instance, out data, type);
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance) {
            object value = instance;
            var result = TryDeserialize(data, typeof(T), null, ref value);
            if (result.Succeeded) instance = (T)value;
            return result;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result) {
            return TryDeserialize(data, storageType, null, ref result);
        }

        /// <summary>
        /// Fills result from data. An existing object is filled in place (members without a key
        /// keep their values); otherwise a new one is made. JSON null gives null.
        /// </summary>
        public fsResult TryDeserialize(fsData data, Type storageType, Type overrideConverterType, ref object result) {
            if (data == null) return fsResult.Fail("No data to deserialize into " + storageType);
            var type = Nullable.GetUnderlyingType(storageType) ?? storageType;
            if (data.IsNull) {
                if (type.IsValueType && type == storageType) return fsResult.Fail("null for " + storageType);
                result = null;
                return fsResult.Success;
            }

            // An existing object may be of a type derived from the storage type: its own members count.
            if (result != null && type.IsInstanceOfType(result)) type = result.GetType();
            else result = null;
            var converter = GetConverter(type, overrideConverterType);
            if (converter == null) return fsResult.Fail("No converter for " + type);

            if (result == null) result = converter.CreateInstance(data, type);
            var deserializeResult = converter.TryDeserialize(data, ref result, type);
            if (deserializeResult.Failed) return deserializeResult;

            foreach (var processor in _processors) {
                if (processor.CanProcess(type)) processor.OnAfterDeserialize(storageType, result);
            }

            return deserializeResult;
        }

        private fsBaseConverter GetConverter(Type type, Type overrideConverterType) {
            lock (_cachedConverters) {
                fsBaseConverter converter;
                if (_cachedConverters.TryGetValue(overrideConverterType ?? type, out converter)) return converter;
                if (overrideConverterType != null) {
                    converter = (fsBaseConverter)Activator.CreateInstance(overrideConverterType);
                    converter.Serializer = this;
                } else {
                    converter = _converters.Find(c => c.CanProcess(type));
                }

                return _cachedConverters[overrideConverterType ?? type] = converter;
            }
        }
    }
}
