// Stand-in for NGUI (Tasharen's UI library for Unity): UIAtlas, a texture holding many sprites, and the sprites' rectangles.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[HideInInspector][SerializeField] Material material;
	[HideInInspector][SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[HideInInspector][SerializeField] bool mPremultipliedAlpha = false;

	public Material spriteMaterial { get { return material; } set { material = value; } }

	public bool premultipliedAlpha { get { return mPremultipliedAlpha; } }

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

	public UISpriteData GetSprite (string name)
	{
		if (!string.IsNullOrEmpty(name))
			foreach (UISpriteData s in mSprites)
				if (s != null && s.name == name) return s;
		return null;
	}
}
