// Stand-in for 2D Toolkit (tk2dSpriteAnimation, tk2dSpriteCollectionData): asset placeholders, as Resources.Load gives them.
using UnityEngine;

/// <summary>A library of animation clips; the stand-in holds none.</summary>
public class tk2dSpriteAnimation : Object
{
}

/// <summary>A sprite atlas; the stand-in holds one blank material.</summary>
public class tk2dSpriteCollectionData : Object
{
    public Material[] materials = { new Material() };
}
