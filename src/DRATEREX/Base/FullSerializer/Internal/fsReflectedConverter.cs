/*
 * Converts an object to and from a JSON-style dictionary by walking the member list that
 * fsMetaType builds for a type and keying each member by its JSON name. Each member is handed back
 * to the serializer for its own conversion. A member that fails keeps its messages and is skipped,
 * so the rest still go through.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRATEREX.Base.FullSerializer.Internal {
    public class fsReflectedConverter : fsConverter {
        public fsReflectedConverter() {
        }

        /// <summary>
        /// Arrays and anything that implements ICollection are rejected, and every other type is
        /// accepted.
        /// </summary>
        public override bool CanProcess(Type type) {
            if (fsPortableReflection.Resolve(type).IsArray ||
                typeof(ICollection).IsAssignableFrom(type))
                return false;

            return true;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType) {
            serialized = fsData.CreateDictionary();
            var result = fsResult.Success;

            // The metadata comes from the instance's runtime type rather than from storageType, so
            // the members a derived class adds are written too.
            var metadata = fsMetaType.Get(Serializer.Config, instance.GetType());
            metadata.EmitAotData(false);

            for (var i = 0; i < metadata.Properties.Length; ++i) {
                var property = metadata.Properties[i];
                // A write-only member has no value to save and is skipped.
                if (!property.CanRead) continue;

                object contents;
                fsData serializedContents;

                contents = property.Read(instance);

                var localResult = Serializer.TrySerialize(property.StorageType, property.OverrideConverterType,
                    contents, out serializedContents);
                result.AddMessages(localResult);
                // A failed member leaves no key in the output, and the next member is still tried.
                if (localResult.Failed) continue;

                serialized.AsDictionary[property.JsonName] = serializedContents;
            }

            return result;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType) {
            var result = fsResult.Success;

            // Data that is not an object returns the failed result at once, and the instance is
            // left untouched.
            if ((result += CheckType(data, fsDataType.Object)).Failed)
                return result;

            var metadata = fsMetaType.Get(Serializer.Config, storageType);
            metadata.EmitAotData(false);

            for (var i = 0; i < metadata.Properties.Length; ++i) {
                var property = metadata.Properties[i];
                if (!property.CanWrite) continue;

                fsData propertyData;
                // A key that is missing from the data leaves that member at its current value.
                if (!data.AsDictionary.TryGetValue(property.JsonName, out propertyData)) continue;

                object propertyValue = null;
                // The current value goes in by ref so the nested call can fill an existing object;
                // a write-only member starts from null.
                if (property.CanRead) propertyValue = property.Read(instance);

                var deserializeResult = Serializer.TryDeserialize(propertyData, property.StorageType,
                    property.OverrideConverterType, ref propertyValue);
                result.AddMessages(deserializeResult);
                if (deserializeResult.Failed) continue;

                // The value is always written back, because the nested call may hand back a
                // different object than the one passed in.
                property.Write(instance, propertyValue);
            }

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType) {
            var metadata = fsMetaType.Get(Serializer.Config, storageType);
            // Construction is left to the type's metadata, and TryDeserialize fills the members
            // afterwards.
            return metadata.CreateInstance();
        }

    }

}
