/*
 * Converts arrays and lists to JSON arrays and dictionaries to JSON objects, handing each item back
 * to the serializer. Dictionary keys are written as text (enums by name). Deserializing builds a new
 * collection; an item that fails keeps its messages and is left out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace DRATEREX.Base.FullSerializer.Internal {
    public class fsCollectionConverter : fsConverter {
        public override bool CanProcess(Type type) {
            return type.IsArray || typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type);
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType) {
            var result = fsResult.Success;
            var dictionary = instance as IDictionary;
            var itemType = ItemType(instance.GetType());
            serialized = dictionary != null ? fsData.CreateDictionary() : fsData.CreateList();
            foreach (var item in dictionary != null ? dictionary.Keys : (IEnumerable)instance) {
                fsData value;
                var itemResult = Serializer.TrySerialize(itemType, null, dictionary != null ? dictionary[item] : item, out value);
                result.AddMessages(itemResult);
                if (itemResult.Failed) continue;
                if (dictionary != null) serialized.AsDictionary[Convert.ToString(item, CultureInfo.InvariantCulture)] = value;
                else serialized.AsList.Add(value);
            }

            return result;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType) {
            var result = fsResult.Success;
            var itemType = ItemType(storageType);
            if (typeof(IDictionary).IsAssignableFrom(storageType)) {
                if ((result += CheckType(data, fsDataType.Object)).Failed) return result;
                var keyType = GenericArguments(storageType, typeof(IDictionary<,>))[0];
                var dictionary = (IDictionary)Activator.CreateInstance(storageType);
                foreach (var entry in data.AsDictionary) {
                    object value = null;
                    var itemResult = Serializer.TryDeserialize(entry.Value, itemType, null, ref value);
                    result.AddMessages(itemResult);
                    if (itemResult.Failed) continue;
                    dictionary[keyType.IsEnum ? Enum.Parse(keyType, entry.Key)
                        : Convert.ChangeType(entry.Key, keyType, CultureInfo.InvariantCulture)] = value;
                }

                instance = dictionary;
                return result;
            }

            if ((result += CheckType(data, fsDataType.Array)).Failed) return result;
            var items = new List<object>();
            foreach (var itemData in data.AsList) {
                object item = null;
                var itemResult = Serializer.TryDeserialize(itemData, itemType, null, ref item);
                result.AddMessages(itemResult);
                if (itemResult.Failed) continue;
                items.Add(item);
            }

            if (storageType.IsArray) {
                var array = Array.CreateInstance(itemType, items.Count);
                items.ToArray().CopyTo(array, 0);
                instance = array;
            } else {
                var list = (IList)Activator.CreateInstance(storageType);
                foreach (var item in items) list.Add(item);
                instance = list;
            }

            return result;
        }

        /// <summary>
        /// The element type of an array or list, or the value type of a dictionary.
        /// </summary>
        private static Type ItemType(Type type) {
            if (type.IsArray) return type.GetElementType();
            if (typeof(IDictionary).IsAssignableFrom(type)) return GenericArguments(type, typeof(IDictionary<,>))[1];
            return GenericArguments(type, typeof(IList<>))[0];
        }

        /// <summary>
        /// The type arguments the type gives a generic interface, or object for each when it does
        /// not implement it.
        /// </summary>
        private static Type[] GenericArguments(Type type, Type genericInterface) {
            foreach (var face in type.GetInterfaces()) {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == genericInterface)
                    return face.GetGenericArguments();
            }

            return new[] { typeof(object), typeof(object) };
        }
    }
}
