/*
 * Reflection helpers that work the same on every runtime.
 */
using System;
using System.Reflection;

namespace DRATEREX.Base.FullSerializer.Internal {
    public static class fsPortableReflection {
        public static TypeInfo Resolve(Type type) {
            return type.GetTypeInfo();
        }
    }
}
