/*
 * A converter that the serializer picks by type, among those it holds.
 */
using System;

namespace DRATEREX.Base.FullSerializer {
    public abstract class fsConverter : fsBaseConverter {
        public abstract bool CanProcess(Type type);
    }
}
