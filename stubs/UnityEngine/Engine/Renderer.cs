// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer and SpriteRenderer: nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material m_SharedMaterial;
        [NonSerialized]
        private bool m_OwnsMaterial;

        public bool enabled
        {
            internal get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>World-space AABB of what the renderer shows.</summary>
        public Bounds bounds
        {
            get
            {
                GetLocalBounds(out Vector3 center, out Vector3 size);
                return Collider.WorldBox(transform, center, size);
            }
        }

        /// <summary>No culling here: visible while enabled on an active object.</summary>
        public bool isVisible
        {
            get { return m_Enabled && !m_destroyed && gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// This renderer's own material: on first read a copy of the shared material (or a new
        /// default one with "_Color" and "_MainTex") is made and used from then on, as in Unity.
        /// </summary>
        public Material material
        {
            get
            {
                if (!m_OwnsMaterial || !m_SharedMaterial)
                {
                    Material copy = m_SharedMaterial ? new Material(m_SharedMaterial) : new Material("Default-Material", "_Color", "_MainTex");
                    if (m_SharedMaterial)
                        copy.name = m_SharedMaterial.name + " (Instance)";
                    m_SharedMaterial = copy;
                    m_OwnsMaterial = true;
                }
                return m_SharedMaterial;
            }
        }

        /// <summary>Host-settable: the material asset the renderer shares with others.</summary>
        internal Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set
            {
                m_SharedMaterial = value;
                m_OwnsMaterial = false;
            }
        }

        /// <summary>The shown shape as a box in the transform's local space (unit cube by default).</summary>
        internal virtual void GetLocalBounds(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }

        internal static void MeshBounds(Mesh mesh, out Vector3 center, out Vector3 size)
        {
            if (!mesh)
            {
                center = Vector3.zero;
                size = Vector3.one;
                return;
            }
            Bounds local = mesh.bounds;
            center = local.center;
            size = local.size;
        }
    }

    /// <summary>Shows the mesh of the MeshFilter on the same GameObject.</summary>
    public class MeshRenderer : Renderer
    {
        internal override void GetLocalBounds(out Vector3 center, out Vector3 size)
        {
            MeshFilter filter = gameObject.GetComponent<MeshFilter>();
            MeshBounds(filter ? filter.sharedMesh : null, out center, out size);
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private Transform[] m_Bones = new Transform[0];

        /// <summary>A copy of the bone list, as Unity returns.</summary>
        public Transform[] bones
        {
            get { return (Transform[])m_Bones.Clone(); }
            internal set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }

        /// <summary>
        /// Snapshot of the current pose into mesh. No skinning is simulated and no skinned mesh
        /// is set here, so the snapshot has no vertices.
        /// </summary>
        public void BakeMesh(Mesh mesh)
        {
            if (ReferenceEquals(mesh, null))
                throw new ArgumentNullException(nameof(mesh));
            mesh.vertices = new Vector3[0];
        }
    }

    public class SpriteRenderer : Renderer
    {
        private Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>No sprite is set here, so the shape is an empty box at the origin.</summary>
        internal override void GetLocalBounds(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
        }
    }
}
