/*
 * One JSON value: an object (string keys), an array, a number (whole or not), a bool, a string or
 * null. ToString gives the value back as compact JSON text.
 */
using System;
using System.Collections.Generic;

namespace DRATEREX.Base.FullSerializer {
    /// <summary>
    /// The Type tag is set only by the constructor, so it always matches the boxed value; the
    /// contents of a dictionary or list can still change through AsDictionary and AsList.
    /// </summary>
    public sealed class fsData {
        private readonly object _value;

        public fsDataType Type { get; private set; }

        public fsData() : this(fsDataType.Null, null) { }
        public fsData(bool boolean) : this(fsDataType.Boolean, boolean) { }
        public fsData(double f) : this(fsDataType.Double, f) { }
        public fsData(long i) : this(fsDataType.Int64, i) { }
        public fsData(string str) : this(fsDataType.String, str) { }

        /// <summary>
        /// Only the public constructors and factories call this, each pairing a tag with a value of
        /// the matching CLR type.
        /// </summary>
        private fsData(fsDataType type, object value) {
            Type = type;
            _value = value;
        }

        public static fsData CreateDictionary() {
            // Ordinal keys make "Name" and "name" two different members.
            return new fsData(fsDataType.Object, new Dictionary<string, fsData>(StringComparer.Ordinal));
        }

        public static fsData CreateList() {
            return new fsData(fsDataType.Array, new List<fsData>());
        }

        public bool IsNull { get { return Type == fsDataType.Null; } }
        public Dictionary<string, fsData> AsDictionary { get { return Cast<Dictionary<string, fsData>>(fsDataType.Object); } }
        public List<fsData> AsList { get { return Cast<List<fsData>>(fsDataType.Array); } }
        public bool AsBool { get { return Cast<bool>(fsDataType.Boolean); } }
        public double AsDouble { get { return Cast<double>(fsDataType.Double); } }
        public long AsInt64 { get { return Cast<long>(fsDataType.Int64); } }
        public string AsString { get { return Cast<string>(fsDataType.String); } }

        /// <summary>
        /// Never converts: AsInt64 on a Double 3.0 throws InvalidCastException, so callers check
        /// Type first.
        /// </summary>
        private T Cast<T>(fsDataType expected) {
            if (Type != expected)
                throw new InvalidCastException("fsData holds " + Type + ", not " + expected);
            return (T)_value;
        }

        /// <summary>
        /// Used in failure messages such as the one CheckType builds.
        /// </summary>
        public override string ToString() {
            return fsJsonPrinter.CompressedJson(this);
        }
    }
}
