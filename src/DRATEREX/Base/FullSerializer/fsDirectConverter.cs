/*
 * Abstract base converter that exposes the single model type it handles.
 */
using System;

namespace DRATEREX.Base.FullSerializer {
    public abstract class fsDirectConverter : fsBaseConverter {
        public abstract Type ModelType { get; }
    }
}
