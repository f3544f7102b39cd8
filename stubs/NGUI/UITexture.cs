// Stand-in for NGUI (Tasharen's UI library for Unity): UITexture, a widget showing a whole texture.
using UnityEngine;

/// <summary>
/// Draws its own texture, or else its material's, through SimpleFill over uvRect whatever its type.
/// Swapping the texture or material first calls RemoveFromPanel.
/// </summary>
public class UITexture : UIBasicSprite
{
	[HideInInspector][SerializeField] Texture mTexture;
	[HideInInspector][SerializeField] Material mMat;
	[HideInInspector][SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	// Part of the texture shown, in 0-1 coordinates.
	public Rect uvRect
	{
		get { return mRect; }
		set { if (mRect != value) { mRect = value; MarkAsChanged(); } }
	}

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return mMat != null ? mMat.mainTexture : null;
		}
		set
		{
			if (mTexture == value) return;
			RemoveFromPanel();
			mTexture = value;
			MarkAsChanged();
		}
	}

	public override Material material
	{
		get { return mMat; }
		set
		{
			if (mMat == value) return;
			RemoveFromPanel();
			mMat = value;
			MarkAsChanged();
		}
	}

	// Takes the texture's size.
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null || (mType != Type.Simple && mType != Type.Filled)) return;
		int w = tex.width, h = tex.height;
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		width = w;
		height = h;
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mainTexture != null) SimpleFill(verts, uvs, cols, mRect, false);
	}
}
