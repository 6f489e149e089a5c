// A stand-in for the Unity engine: materials, meshes, vertices and text layout. Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Vector4> properties = new Dictionary<string, Vector4>();

        internal Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, Vector4>(source.properties);
        }

        public void SetVector(string name, Vector4 value) => properties[name] = value;
        public Vector4 GetVector(string name) => properties.TryGetValue(name, out Vector4 value) ? value : default;
        public void SetColor(string name, Color value) => SetVector(name, value);
        public Color GetColor(string name) => GetVector(name);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
    }

    public class CanvasRenderer : Component
    {
        private Mesh mesh;
        private Material material;

        public void SetMesh(Mesh mesh) => this.mesh = mesh;
        public Mesh GetMesh() => mesh;
        /// <summary>
        /// Keeps one material whatever the index, unlike Unity's CanvasRenderer, which holds a
        /// material for each index up to its material count.
        /// </summary>
        public void SetMaterial(Material material, int index) => this.material = material;
        public Material GetMaterial(int index = 0) => material;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;

        public static UIVertex simpleVert => new UIVertex { color = Color.white };
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount => vertices.Count;
        public int currentIndexCount => indices.Count;

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddVert(UIVertex vertex) => vertices.Add(vertex);
        public void AddTriangle(int first, int second, int third) => indices.AddRange(new[] { first, second, third });
        public void PopulateUIVertex(ref UIVertex vertex, int index) => vertex = vertices[index];
        public void SetUIVertex(UIVertex vertex, int index) => vertices[index] = vertex;
        /// <summary>
        /// Copies only the positions, dropping colours and the triangles added, while Unity's
        /// VertexHelper.FillMesh also sets the mesh's colours, texture coordinates, normals,
        /// tangents and triangles.
        /// </summary>
        public void FillMesh(Mesh mesh) => mesh.vertices = vertices.ConvertAll(vertex => vertex.position).ToArray();
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }

        public int fontSize { get; set; }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public Vector2 generationExtents;
    }

    /// <summary>
    /// Each character advances half the font size and a line is the font size high. Words wrap at
    /// the extents' width, a word too long for a line breaks, and characters on lines below the
    /// extents' height are not visible; an extent of zero does not limit.
    /// </summary>
    public class TextGenerator
    {
        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }

        public int characterCountVisible { get; private set; }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            characterCountVisible = settings.font == null ? 0 : Layout(str, settings, out _, out _);
            return settings.font != null;
        }

        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context) => Populate(str, settings);

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            Layout(str, settings, out float width, out _);
            return width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Layout(str, settings, out _, out int lines);
            // Height here is the line count times the font size; Unity's generator takes it from
            // the font's line height and the settings' line spacing.
            return lines * settings.fontSize;
        }

        private static int Layout(string text, TextGenerationSettings settings, out float width, out int lines)
        {
            float advance = settings.fontSize * 0.5f, maxWidth = settings.generationExtents.x, x = 0;
            int maxLines = settings.generationExtents.y > 0 ? (int)(settings.generationExtents.y / settings.fontSize) : int.MaxValue;
            int line = 0, visible = 0;
            width = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c != ' ' && c != '\n' && maxWidth > 0 && x > 0)
                {
                    int end = i;
                    bool wordStart = text[i - 1] == ' ';
                    while (wordStart && end < text.Length && text[end] != ' ' && text[end] != '\n') end++;
                    if (x + Math.Max(end - i, 1) * advance > maxWidth)
                    {
                        line++;
                        x = 0;
                    }
                }
                if (line < maxLines) visible++;
                if (c == '\n')
                {
                    line++;
                    x = 0;
                    continue;
                }
                x += advance;
                if (c != ' ') width = Math.Max(width, x);
            }
            lines = line + 1;
            return visible;
        }
    }
}
