/*
 * Hooks Unity's ISerializationCallbackReceiver into serialization. It accepts any type that
 * implements that interface and forwards the before-serialize and after-deserialize calls to the
 * instance, doing nothing when the instance is null.
 */
using System;
using UnityEngine;

namespace DRATEREX.Base.FullSerializer.Internal {
    public class
        fsSerializationCallbackReceiverProcessor : fsObjectProcessor {
        public fsSerializationCallbackReceiverProcessor() {
        }

        public override bool CanProcess(Type type) {
            // IsAssignableFrom also matches subclasses and derived interfaces.
            return typeof(ISerializationCallbackReceiver).IsAssignableFrom(type);
        }

        public override void OnBeforeSerialize(Type storageType, object instance) {
            if (instance == null) {
                return;
            }

            ((ISerializationCallbackReceiver)instance).OnBeforeSerialize();
        }

        public override void OnAfterDeserialize(Type storageType, object instance) {
            if (instance == null) {
                return;
            }

            ((ISerializationCallbackReceiver)instance).OnAfterDeserialize();
        }
    }
}
