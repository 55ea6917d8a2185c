/*
 * Extension method that turns a string into a bool: true, t and 1 give true, while false, f, 0 and
 * the empty string give false. Any other text throws.
 */
using System;

// very easy method to convert strings into bools
namespace DRATEREX.Base {
    public static class DPBaseBoolConverter {
        public static bool ToBoolean(this string value) {
            // Lowercasing first lets "TRUE" or "F" match too, and a null string throws here before
            // any case is checked.
            switch (value.ToLower()) {
                case "true":
                    return true;
                case "t":
                    return true;
                case "1":
                    return true;
                case "0":
                    return false;
                case "false":
                    return false;
                case "f":
                    return false;
                case "":
                    return false;
                default:
                    throw new Exception("You can't cast a weird value to a bool!");
            }
        }

    }
}
