// Stand-in for Unity's Mesh and MeshFilter: vertex positions only.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];

        public Mesh()
        {
        }

        /// <summary>A copy of the vertex positions (local space), as Unity returns.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            internal set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        /// <summary>Local AABB of the vertices (empty box at the origin when there are none).</summary>
        internal Bounds bounds
        {
            get
            {
                if (m_Vertices.Length == 0)
                    return new Bounds(Vector3.zero, Vector3.zero);
                Bounds result = new Bounds(m_Vertices[0], Vector3.zero);
                for (int i = 1; i < m_Vertices.Length; i++)
                    result.Encapsulate(m_Vertices[i]);
                return result;
            }
        }

        /// <summary>
        /// Host factory: a box mesh of the given size centred on the origin (its 8 corners).
        /// </summary>
        internal static Mesh CreateCube(Vector3 size, string name = "Cube")
        {
            Vector3 e = size * 0.5f;
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
            return new Mesh { name = name, m_Vertices = corners };
        }

        internal override Object CloneObject()
        {
            Mesh copy = (Mesh)base.CloneObject();
            copy.m_Vertices = (Vector3[])m_Vertices.Clone();
            return copy;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_SharedMesh;
        [NonSerialized]
        private bool m_OwnsMesh;

        /// <summary>
        /// The filter's own copy of the shared mesh, made on first read (Unity instantiates it
        /// the same way); an empty mesh when there is none.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (!m_OwnsMesh || !m_SharedMesh)
                {
                    Mesh copy = m_SharedMesh ? (Mesh)Instantiate(m_SharedMesh) : new Mesh();
                    copy.name = m_SharedMesh ? m_SharedMesh.name + " Instance" : "Mesh";
                    m_SharedMesh = copy;
                    m_OwnsMesh = true;
                }
                return m_SharedMesh;
            }
        }

        /// <summary>The mesh asset the filter shows; the host sets it.</summary>
        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set
            {
                m_SharedMesh = value;
                m_OwnsMesh = false;
            }
        }
    }
}
