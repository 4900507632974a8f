// Stand-in for the 2D Toolkit's font assets: the fields that the game's FontLinker fills from a
// BMFont file and that text meshes measure with.
using System;
using UnityEngine;

public class tk2dFont : MonoBehaviour
{
    public Material material;
    public Texture texture;
    public Texture gradientTexture;
    public int gradientCount = 1;
    public bool manageMaterial;
    public tk2dFontData data;
    public float targetOrthoSize = 1f;
    public float targetHeight = 640f;
    public int numCharacters;
    public bool flipTextureY;
    public bool dupeCaps;
}

public class tk2dFontData : MonoBehaviour
{
    public float lineHeight;
    public float largestWidth;
    public tk2dFontChar[] chars;
    public tk2dFontKerning[] kerning;
    public Material material;
    public bool textureGradients;
    public int gradientCount = 1;
    public Texture gradientTexture;
}

[Serializable]
public class tk2dFontChar
{
    public Vector3 p0, p1;
    public Vector2 uv0, uv1;
    public Vector2[] gradientUv;
    public float advance;
}

[Serializable]
public class tk2dFontKerning
{
    public int c0, c1;
    public float amount;
}
