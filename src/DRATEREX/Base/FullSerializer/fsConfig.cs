/*
 * Settings of one serializer; it keeps the member lists worked out for each type.
 */
using System;
using System.Collections.Generic;
using DRATEREX.Base.FullSerializer.Internal;

namespace DRATEREX.Base.FullSerializer {
    public class fsConfig {
        internal readonly Dictionary<Type, fsMetaType> MetaTypes = new Dictionary<Type, fsMetaType>();
    }
}
