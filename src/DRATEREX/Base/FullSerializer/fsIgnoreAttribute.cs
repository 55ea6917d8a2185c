/*
 * Attribute for a property or field, carrying no data.
 */
using System;

namespace DRATEREX.Base.FullSerializer {
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class fsIgnoreAttribute : Attribute {
    }
}
