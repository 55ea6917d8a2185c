/*
 * Exception whose message names the versioned type and the previous model type it lacks a
 * constructor for.
 */
using System;

namespace DRATEREX.Base.FullSerializer {
    public sealed class fsMissingVersionConstructorException : Exception {
        public fsMissingVersionConstructorException(Type versionedType, Type constructorType)
            : base(
                versionedType + " is missing a constructor for previous model type " + constructorType) {
        }
    }
}
