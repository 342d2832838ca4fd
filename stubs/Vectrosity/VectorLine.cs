// Stand-in for the Vectrosity line-drawing library, not the library: it holds a line's points,
// colour, width and material, and keeps the auto-drawn lines in a list until they are destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Discrete }
    public enum Joins { None }

    public class VectorLine
    {
        /// <summary>The lines drawn every frame, until destroyed.</summary>
        public static readonly List<VectorLine> AutoDrawn = new List<VectorLine>();

        public string name;
        public List<Vector3> points3;
        public Material material;
        public float lineWidth;
        public bool continuousTexture;
        public Color color;
        public LineType lineType;
        public bool hasNormals, hasTangents;

        public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points3 = new List<Vector3>(points);
            this.material = material;
            lineWidth = width;
            this.lineType = lineType;
        }

        public void AddNormals() => hasNormals = true;
        public void AddTangents() => hasTangents = true;
        public void SetColor(Color color) => this.color = color;
        public void Draw3DAuto() { if (!AutoDrawn.Contains(this)) AutoDrawn.Add(this); }

        public static void Destroy(ref VectorLine line)
        {
            if (line != null) AutoDrawn.Remove(line);
            line = null;
        }
    }
}
