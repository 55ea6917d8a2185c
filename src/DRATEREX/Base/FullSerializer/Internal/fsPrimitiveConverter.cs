/*
 * Converts the single values: bool, numbers, char and string, enums (by name) and DateTime (as
 * round-trip ISO 8601 text).
 */
using System;
using System.Globalization;

namespace DRATEREX.Base.FullSerializer.Internal {
    /// <summary>
    /// Runs before the collection and reflected converters, because fsSerializer takes the first
    /// converter whose CanProcess accepts the type and lists this one first.
    /// </summary>
    public class fsPrimitiveConverter : fsConverter {
        public override bool CanProcess(Type type) {
            // decimal and DateTime are not primitive in .NET, so they are named one by one.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                   type == typeof(DateTime);
        }

        /// <summary>
        /// Picks the branch by the instance's runtime type, not storageType; fsSerializer returns
        /// early on null, so instance is never null here.
        /// </summary>
        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType) {
            var type = instance.GetType();
            // bool must come before the whole-number fallback, where Convert.ToInt64(true) would
            // write 1; enums and chars are written as text, so a char 'a' becomes "a".
            if (instance is bool) serialized = new fsData((bool)instance);
            else if (instance is string || instance is char || type.IsEnum) serialized = new fsData(instance.ToString());
            else if (instance is DateTime)
                serialized = new fsData(((DateTime)instance).ToString("o", CultureInfo.InvariantCulture));
            // A float goes through its shortest text, so 0.1f is written as 0.1.
            else if (instance is float)
                serialized = new fsData(double.Parse(((float)instance).ToString("R", CultureInfo.InvariantCulture),
                    CultureInfo.InvariantCulture));
            else if (instance is double || instance is decimal)
                serialized = new fsData(Convert.ToDouble(instance, CultureInfo.InvariantCulture));
            else serialized = new fsData(Convert.ToInt64(instance, CultureInfo.InvariantCulture));
            // A conversion that cannot be done throws instead of failing, so this is reached only
            // on success.
            return fsResult.Success;
        }

        /// <summary>
        /// Chooses the path by storageType, which fsSerializer passes with any Nullable wrapper
        /// removed: first bool, then the text-backed types, then numbers.
        /// </summary>
        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType) {
            fsResult result;
            if (storageType == typeof(bool)) {
                if ((result = CheckType(data, fsDataType.Boolean)).Succeeded) instance = data.AsBool;
                return result;
            }

            // && binds tighter than ||, so an enum takes this path only when the data is a string;
            // numeric enum data falls through to the number path.
            if (storageType == typeof(string) || storageType == typeof(char) || storageType == typeof(DateTime) ||
                storageType.IsEnum && data.Type == fsDataType.String) {
                if ((result = CheckType(data, fsDataType.String)).Failed) return result;
                var text = data.AsString;
                // A char needs exactly one character ("ab" fails), and RoundtripKind keeps the
                // DateTimeKind that the "o" format wrote.
                if (storageType == typeof(string)) instance = text;
                else if (storageType == typeof(char) && text.Length == 1) instance = text[0];
                else if (storageType == typeof(DateTime) && DateTime.TryParse(text, CultureInfo.InvariantCulture,
                             DateTimeStyles.RoundtripKind, out var date)) instance = date;
                else if (storageType.IsEnum && Enum.TryParse(storageType, text, out var value)) instance = value;
                else return fsResult.Fail("\"" + text + "\" is no " + storageType);
                return fsResult.Success;
            }

            // Int64 data stays long and Double stays double; any other data type fails with the
            // message asking for a Double.
            object number;
            if (data.Type == fsDataType.Int64) number = data.AsInt64;
            else if (data.Type == fsDataType.Double) number = data.AsDouble;
            else return CheckType(data, fsDataType.Double);

            try {
                // Convert.ChangeType rounds a double to the nearest even whole number, so 2.7 into
                // int gives 3 and 2.5 gives 2; 300 into byte throws OverflowException.
                instance = storageType.IsEnum
                    ? Enum.ToObject(storageType, Convert.ToInt64(number, CultureInfo.InvariantCulture))
                    : Convert.ChangeType(number, storageType, CultureInfo.InvariantCulture);
            } catch (OverflowException e) {
                return fsResult.Fail(e.Message);
            }

            return fsResult.Success;
        }
    }
}
