// Stand-in for the 2D Toolkit's text mesh: its text (cut at maxChars), scale and colour, its size
// measured with the linked font's glyph advances and line height (else a fixed size a character),
// and line breaking to a width. Commit and Init rebuild the mesh, here only its size.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour, IMeshBuilder
{
    private const float FixedCharWidth = 16f;
    private const float FixedLineHeight = 32f;

    public tk2dFontData font;
    public string text = string.Empty;
    public int maxChars = 255;
    public Vector3 scale = Vector3.one;
    public Color color = Color.white;
    private Vector3 _meshSize;

    public Vector3 meshSize { get { return _meshSize; } }

    public void Commit()
    {
        float width, height;
        CalcSize(out width, out height);
        _meshSize = Vector3.Scale(new Vector3(width, height, 0), scale);
    }

    public void Init(bool force)
    {
        Commit();
    }

    /// <summary>Width of the widest line and height of all lines, before scale.</summary>
    public void CalcSize(out float width, out float height)
    {
        string[] lines = Shown().Split('\n');
        width = lines.Max(l => Measure(l));
        height = lines.Length * (Linked() ? font.lineHeight : FixedLineHeight);
    }

    /// <summary>Breaks each line at spaces so that none passes the width; a longer word stands alone.
    /// The flag, a layout option of the real kit, changes nothing here.</summary>
    public void SetLines(float width, bool flag)
    {
        List<string> result = new List<string>();
        foreach (string line in text.Split('\n'))
        {
            string current = null;
            foreach (string word in line.Split(' '))
            {
                string joined = current == null ? word : current + " " + word;
                if (current != null && Measure(joined) * scale.x > width)
                {
                    result.Add(current);
                    joined = word;
                }
                current = joined;
            }
            result.Add(current);
        }
        text = string.Join("\n", result);
        Commit();
    }

    private string Shown()
    {
        return text.Length > maxChars ? text.Substring(0, maxChars) : text;
    }

    private bool Linked()
    {
        return font != null && font.chars != null && font.chars.Length > 0;
    }

    private float Measure(string line)
    {
        if (!Linked()) return line.Length * FixedCharWidth;
        return line.Sum(c => c < font.chars.Length ? font.chars[c].advance : font.largestWidth);
    }
}
