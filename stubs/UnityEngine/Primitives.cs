// Stand-in for the Unity engine (UnityEngine): the built-in primitives. GameObject.CreatePrimitive makes an
// object with a MeshFilter holding a box-shaped mesh of the primitive's size and a MeshRenderer.
namespace UnityEngine
{
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    internal static partial class Primitives
    {
        internal static GameObject Create(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            var extents = type == PrimitiveType.Plane ? new Vector3(5f, 0f, 5f)
                : type == PrimitiveType.Quad ? new Vector3(0.5f, 0.5f, 0f)
                : type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? new Vector3(0.5f, 1f, 0.5f)
                : new Vector3(0.5f, 0.5f, 0.5f);
            var vertices = new Vector3[8];
            for (int i = 0; i < 8; i++)
                vertices[i] = Vector3.Scale(extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
            var mesh = new Mesh { name = type.ToString(), vertices = vertices };
            mesh.RecalculateBounds();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Default-Material" };
            return go;
        }
    }
}
