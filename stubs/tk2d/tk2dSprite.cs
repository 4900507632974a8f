// Stand-in for the 2D Toolkit's sprites: one sprite collection in which every name has an id and
// each id's name can be read back, a sprite's scale, alpha and fill, and the animated sprite's
// current clip. Nothing is drawn; a sprite's mesh is SpriteSize square times its scale.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour, IMeshBuilder
{
    private const float SpriteSize = 100f;
    private static readonly List<string> Names = new List<string>();

    public int spriteId;
    public Vector3 scale = Vector3.one;
    public float colorAlpha = 1f;
    public float ProgressValue = 1f;

    public Vector3 meshSize { get { return Vector3.Scale(new Vector3(SpriteSize, SpriteSize, 0), scale); } }

    public string CurrentSpriteName { get { return spriteId < Names.Count ? Names[spriteId] : string.Empty; } }

    /// <summary>A name met for the first time gets the next id.</summary>
    public int GetSpriteIdByName(string name)
    {
        int id = Names.IndexOf(name);
        if (id >= 0) return id;
        Names.Add(name);
        return Names.Count - 1;
    }
}

public class tk2dAnimatedSprite : tk2dSprite
{
    public string CurrentClip;
    public int CurrentFrame;

    public void Play(string name)
    {
        CurrentClip = name;
        CurrentFrame = 0;
    }

    public void GotoAndStop(string clip, int frame)
    {
        CurrentClip = clip;
        CurrentFrame = frame;
    }
}
