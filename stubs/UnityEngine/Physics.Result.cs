// Stand-in for the Unity engine (UnityEngine): the physics members the result screen calls. A physic material
// and a rigidbody's rotation freeze and collision detection mode keep their values only (no simulation).
// Layer names: the engine's built-in layers, and each project layer (the project's settings list them) at the
// next free user layer, from 8, the first time it is named.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PhysicMaterialCombine { Average = 0, Minimum = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }

    public partial class PhysicMaterial : Object
    {
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public partial class Collider
    {
        private PhysicMaterial physicMaterial;
        /// <summary>As in the engine, reading it gives the collider its own material.</summary>
        public PhysicMaterial material
        {
            get => physicMaterial ??= new PhysicMaterial { name = "Default (Instance)" };
            set => physicMaterial = value;
        }
    }

    public partial class Rigidbody
    {
        public bool freezeRotation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
    }

    public partial struct LayerMask
    {
        private static readonly List<string> layerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            if (!layerNames.Contains(layerName)) layerNames.Add(layerName);
            return layerNames.IndexOf(layerName);
        }
    }
}
