// Stand-in for NGUI (Tasharen's UI library for Unity): UIBasicSprite, the sprite kinds (simple, sliced, tiled, filled) that sprites and textures share.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[HideInInspector][SerializeField] protected Type mType = Type.Simple;
	[HideInInspector][SerializeField] protected float mFillAmount = 1.0f;

	public virtual Type type
	{
		get { return mType; }
		set { if (mType != value) { mType = value; MarkAsChanged(); } }
	}

	// Filled part, 0 to 1.
	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mFillAmount != val) { mFillAmount = val; MarkAsChanged(); }
		}
	}

	// One quad over the drawn part, with the texture area outerUV (0-1 coordinates).
	protected void SimpleFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outerUV, bool premultiplied)
	{
		Vector4 v = drawingDimensions;
		Color c = color;
		c.a = finalAlpha;
		Color32 c32 = premultiplied ? NGUITools.ApplyPMA(c) : c;
		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));
		uvs.Add(new Vector2(outerUV.xMin, outerUV.yMin));
		uvs.Add(new Vector2(outerUV.xMin, outerUV.yMax));
		uvs.Add(new Vector2(outerUV.xMax, outerUV.yMax));
		uvs.Add(new Vector2(outerUV.xMax, outerUV.yMin));
		for (int i = 0; i < 4; ++i) cols.Add(c32);
	}
}
