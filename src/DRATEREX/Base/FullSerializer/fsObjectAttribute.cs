/*
 * Marks a class or struct with serializer options: a version string, the earlier model types to
 * migrate from, a converter or processor type, and which members to include.
 */
using System;

namespace DRATEREX.Base.FullSerializer {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class fsObjectAttribute : Attribute {
        /// <summary>
        ///     Specifies previous models that this type has been before and
        ///     how to migrate between them. The previous models must have
        ///     [fsObject] attributes of their own.
        /// </summary>
        public Type[] PreviousModels;

        public string VersionString;
        public Type Converter;
        public Type Processor;
        public fsMemberSerialization MemberSerialization = fsMemberSerialization.Default;

        public fsObjectAttribute() {
        }

        /// <summary>
        /// previousModels is a params array, so a call with only a version string stores an empty
        /// array.
        /// </summary>
        public fsObjectAttribute(string versionString, params Type[] previousModels) {
            VersionString = versionString;
            PreviousModels = previousModels;
        }
    }
}
