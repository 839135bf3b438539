// Stand-in for UnityEngine.UI's mesh effects: the vertices of a graphic's mesh, which an effect reads and rewrites; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class VertexHelper
    {
        readonly List<UIVertex> _vertices = new List<UIVertex>();
        readonly List<int> _indices = new List<int>();

        public int currentVertCount { get { return _vertices.Count; } }

        /// <summary>A quad as a graphic builds it: four corners and the two triangles between them.</summary>
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = _vertices.Count;
            _vertices.AddRange(verts);
            _indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = _vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { _vertices[i] = vertex; }

        /// <summary>The vertices of each triangle in turn, so shared corners come more than once.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in _indices) stream.Add(_vertices[i]);
        }
    }
}
