/*
 * One serialized member of a type, a field or a property, read and written by reflection. Readonly
 * fields are written too. The JSON key is the member's name.
 */
using System;
using System.Reflection;

namespace DRATEREX.Base.FullSerializer.Internal {
    public class fsMetaProperty {
        private readonly FieldInfo _field;
        private readonly PropertyInfo _property;

        public fsMetaProperty(FieldInfo field) {
            _field = field;
            StorageType = field.FieldType;
            JsonName = field.Name;
            CanRead = true;
            CanWrite = true;
        }

        public fsMetaProperty(PropertyInfo property) {
            _property = property;
            StorageType = property.PropertyType;
            JsonName = property.Name;
            CanRead = property.GetGetMethod(true) != null;
            CanWrite = property.GetSetMethod(true) != null;
        }

        public Type StorageType { get; private set; }
        public string JsonName { get; private set; }
        public bool CanRead { get; private set; }
        public bool CanWrite { get; private set; }

        /// <summary>
        /// A converter chosen for this member alone; no member names one, so it stays null and the
        /// serializer picks by type.
        /// </summary>
        public Type OverrideConverterType { get; private set; }

        public object Read(object context) {
            return _field != null ? _field.GetValue(context) : _property.GetValue(context, null);
        }

        public void Write(object context, object value) {
            if (_field != null) _field.SetValue(context, value);
            else _property.SetValue(context, value, null);
        }
    }
}
