/*
 * Draws a regular polygon widget from an atlas sprite as a fan of triangles around a centre point.
 * Each corner has a ratio that scales its distance from the centre and a colour that tints it, and
 * both lists are kept at one entry per side. The atlas and spriteName setters clear the cached
 * sprite, and GetAtlasSprite or OnFill look it up again by name. OnFill turns the sprite rect into
 * texture coordinates, then SimpleFill places the corners inside drawingDimensions.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Polygon rendering script.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI Polygon")]
public class UIPolygon : UIWidget
{

	#region vars

	[HideInInspector][SerializeField]
	int mSides = 3;						//辺の数

	[HideInInspector][SerializeField]
	List<float> mSidesRatio = new List<float>();		//辺の座標の比率

	[HideInInspector][SerializeField]
	List<Color> mVertexColor = new List<Color>();	// Color to tint the sprite with

	//Atlasのスプライト名指定用
	[HideInInspector][SerializeField] private UIAtlas mAtlas;
	[HideInInspector][SerializeField] private string mSpriteName;
	protected UISpriteData mSprite;
	protected Rect mInnerUV = new Rect();
	protected Rect mOuterUV = new Rect();
	protected bool mSpriteSet = false;

	/// <summary>
	/// With no atlas there is no material, so nothing is drawn.
	/// </summary>
	public override Material material
	{
		get
		{
			return (mAtlas != null) ? mAtlas.spriteMaterial : null;
		}
	}

	/// <summary>
	/// Atlas used by the polygon.
	/// </summary>

	public UIAtlas atlas
	{
		get
		{
			return mAtlas;
		}
		set
		{
			// The widget is taken off its panel before the swap, because its material comes from
			// the atlas.
			if (mAtlas != value)
			{
                RemoveFromPanel();

                mAtlas = value;
				mSpriteSet = false;
				mSprite = null;

				// Automatically choose the first sprite
				if (string.IsNullOrEmpty(mSpriteName))
				{
					if (mAtlas != null && mAtlas.spriteList.Count > 0)
					{
						// This branch runs only when no name was set before, and it takes the
						// first sprite of the new atlas.
						SetAtlasSprite(mAtlas.spriteList[0]);
						mSpriteName = mSprite.name;
					}
				}

				// Re-link the sprite
				if (!string.IsNullOrEmpty(mSpriteName))
				{
					string sprite = mSpriteName;
					// The name is blanked first so that the spriteName setter sees a different
					// value; assigning the same name would do nothing there.
					mSpriteName = "";
					spriteName = sprite;
					MarkAsChanged();
				}
			}
		}
	}

	/// <summary>
	/// Sprite atlas sprite name.
	/// </summary>

	public string spriteName
	{
		get
		{
			return mSpriteName;
		}
		set
		{
			// An empty value clears the sprite only when one was set, so clearing twice does not
			// mark the widget changed again.
			if (string.IsNullOrEmpty(value))
			{
				// If the sprite name hasn't been set yet, no need to do anything
				if (string.IsNullOrEmpty(mSpriteName)) return;

				// Clear the sprite name and the sprite reference
				mSpriteName = "";
				mSprite = null;
				mChanged = true;
				mSpriteSet = false;
			}
			else if (mSpriteName != value)
			{
				mSpriteName = value;
				mSprite = null;

				// Mark as changed so it gets re-drawn
				mChanged = true;
				mSpriteSet = false;
			}
		}
	}

	/// <summary>
	/// polygon sides number.
	/// </summary>

	public int sides
	{
		get
		{
			return mSides;
		}
		set
		{
			// Values below 3 are raised to 3, so a polygon always has at least a triangle's
			// corners.
			int min = minSides;
			
			if (value < min) value = min;
			
			if (mSides != value)
			{
				mSides = value;
				// All three per-side lists are resized before the redraw, because SimpleFill
				// indexes them by corner. For example, going from 5 sides to 3 drops the last two
				// ratios and colours.
				ChangeSidesRatioCount();
				ChangeSidesColorCount();
				ChangeTempSidesRatioCount();
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Centre Offset
	/// </summary>
	[HideInInspector][SerializeField]
	Vector2 mCentreOffset = Vector2.zero;
	/// <summary>
	/// The offset moves only the shared apex of the triangles; the corners stay where the widget
	/// size puts them, so the fan leans towards the offset.
	/// </summary>
	public Vector2 centerOffset
	{
		get
		{
			return mCentreOffset;
		}
		set
		{
			mCentreOffset = value;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// side minimum number.
	/// </summary>

	public int minSides
	{
		get
		{
			return 3;
		}
	}

	/// <summary>
	/// side maximum number.
	/// </summary>

	public int maxSides
	{
		get
		{
			return 36;
		}
	}

	//Atlasのスプライト名指定用
	public bool isValid { get { return GetAtlasSprite() != null; } }

	#endregion


	#region init

	protected override void OnInit()
	{
		// The lists are sized here as well, so that serialized data from an earlier side count
		// matches mSides before the first fill.
		base.OnInit();
		ChangeSidesRatioCount();
		ChangeSidesColorCount();
		ChangeTempSidesRatioCount();
	}

	/// <summary>
	/// Pads with 1 or trims from the end until there are exactly mSides entries, because SimpleFill
	/// indexes this list by corner. It runs from OnInit and from the sides setter.
	/// </summary>
	void ChangeSidesRatioCount()
	{
		if(mSides != mSidesRatio.Count)
		{
			if(mSides > mSidesRatio.Count)
			{
				int division = mSides - mSidesRatio.Count;

				for(int i=0; i<division; i++)
				{
					mSidesRatio.Add(1);
				}
			}
			else
			{
				int division = mSidesRatio.Count - mSides;

				for(int i=0; i<division; i++)
				{
					mSidesRatio.RemoveAt(mSidesRatio.Count-1);
				}
			}
		}
	}

	/// <summary>
	/// New corners are padded with white, so they take no tint until they are set.
	/// </summary>
	void ChangeSidesColorCount()
	{
		if(mSides != mVertexColor.Count)
		{
			if(mSides > mVertexColor.Count)
			{
				int division = mSides - mVertexColor.Count;

				for(int i=0; i<division; i++)
				{
					mVertexColor.Add(Color.white);
				}
			}
			else
			{
				int division = mVertexColor.Count - mSides;

				for(int i=0; i<division; i++)
				{
					mVertexColor.RemoveAt(mVertexColor.Count-1);
				}
			}
		}
	}

	/// <summary>
	/// Same resizing for mTempSidesRatio, which is padded with 1 like the real ratios.
	/// </summary>
	void ChangeTempSidesRatioCount()
	{
		if(mSides != mTempSidesRatio.Count)
		{
			if(mSides > mTempSidesRatio.Count)
			{
				int division = mSides - mTempSidesRatio.Count;

				for(int i=0; i<division; i++)
				{
					mTempSidesRatio.Add(1);
				}
			}
			else
			{
				int division = mTempSidesRatio.Count - mSides;

				for(int i=0; i<division; i++)
				{
					mTempSidesRatio.RemoveAt(mTempSidesRatio.Count-1);
				}
			}
		}
	}

	//Atlasのスプライト名指定用
	public UISpriteData GetAtlasSprite ()
	{
		// A cache that is not marked as set is discarded, forcing a lookup from the name or the
		// atlas.
		if (!mSpriteSet) mSprite = null;

		// 直接指定されている場合はこの中には入らない
		if (mSprite == null && mAtlas != null )
		{
			// 文字列から指定されている場合
			if( !string.IsNullOrEmpty(mSpriteName) )
			{
				UISpriteData sp = mAtlas.GetSprite(mSpriteName);
				// An unknown name returns null here and does not fall back to the first sprite.
				// The fallback below runs only when the name is empty.
				if( sp == null )	return null;
				SetAtlasSprite(sp);
			}
			
			// どこからも指定がない場合はAtlas先頭のスプライトを使用
			if (mSprite == null && mAtlas.spriteList.Count > 0)
			{
				UISpriteData sp = mAtlas.spriteList[0];
				if( sp == null )	return null;
				SetAtlasSprite(sp);
				
				if (mSprite == null)
				{
					Debug.LogError(mAtlas.name + " seems to have a null sprite!");
					return null;
				}
				// The chosen sprite's name is stored, so later lookups resolve to the same sprite.
				mSpriteName = mSprite.name;
			}
		}
		return mSprite;
	}

	//変更された辺の座標の比率を登録する。
	public void SetSidesRatio(int side, float ratio)
	{
		// An index at or beyond the number of sides is ignored and does not trigger a redraw.
		if(mSidesRatio.Count > side)
		{
			mSidesRatio[side] = ratio;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// Each pair gives a side index and a target ratio for the tween. The easing is applied only if
	/// Begin returned a tween.
	/// </summary>
	public void SetTweenPolygon(float duration, List<KeyValuePair<int, float> > kvps , Ease.Type method = Ease.Type.Linear)
	{
		TweenPolygon tw = TweenPolygon.Begin(this.gameObject, duration , kvps.ToArray() );
		if( tw != null ){ tw.method = method; }
	}

	//指定された座標の比率を取得する。無い場合はゼロを返す。
	public float GetSideRatio(int side)
	{
		if(mSidesRatio.Count > side)
		{
			return mSidesRatio[side];
		}
		else return 0;
	}

	//変更された辺の座標の比率を登録する。
	public void SetSidesColor(int _side, Color _color)
	{
		if(mVertexColor.Count > _side)
		{
			mVertexColor[_side] = _color;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// Out-of-range sides report white, the same value used to pad new corners.
	/// </summary>
	public Color GetSideColor(int _side)
	{
		if(mVertexColor.Count > _side)
		{
			return mVertexColor[_side];
		}
		else return Color.white;
	}

	protected void SetAtlasSprite(UISpriteData sp)
	{
		mChanged = true;
		mSpriteSet = true;
		if (sp != null)
		{
			mSprite = sp;
			mSpriteName = mSprite.name;
		}
		else
		{
			// With a null sprite, the name of the previous sprite is kept before the reference is
			// cleared.
			mSpriteName = (mSprite != null) ? mSprite.name : "";
			mSprite = sp;
		}
	}

	protected override void OnUpdate ()
	{
		base.OnUpdate ();
		// After any change, the cached sprite is dropped, so OnFill looks it up again by
		// spriteName on the next fill.
		if( mChanged || !mSpriteSet )
		{
			mSpriteSet = true;
			mSprite = null;
			mChanged = true;
		}
	}
	#endregion


	#region Fill

	/// <summary>
	/// Fill the geometry.
	/// </summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		
		if (tex != null)
		{
			// The sprite is fetched by name when the cache is empty; if the name is unknown, no
			// geometry is emitted.
			if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
			if (mSprite == null) return;
			
			mOuterUV.Set(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
			mInnerUV.Set(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
			             mSprite.width - mSprite.borderLeft - mSprite.borderRight,
			             mSprite.height - mSprite.borderBottom - mSprite.borderTop);
			
			// NGUIMath turns pixel rects into 0..1 texture coordinates of the atlas texture.
			mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
			mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);
		}

		// Without a texture, the UV rects keep their last values (zero on the first fill), and
		// geometry is still produced.
		SimpleFill(verts, uvs, cols);
	}

	/// <summary>
	/// Final dimensions of the polygon.
	/// </summary>

	public override Vector4 drawingDimensions
	{
		get
		{
			// The pivot offset puts the origin inside the rect: for a width of 100 with a centred
			// pivot, x0 = -50 and x1 = 50.
			Vector2 offset = pivotOffset;

			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			
			if (mSprite != null)
			{
				int padLeft	 = mSprite.paddingLeft;
				int padBottom = mSprite.paddingBottom;
				int padRight	= mSprite.paddingRight;
				int padTop	 = mSprite.paddingTop;
				
				x0 += padLeft;
				x1 -= padRight;
				
				y0 += padBottom;
				y1 -= padTop;
			}
			
			// The draw region is applied as a lerp across the padded rect, and the ends are
			// skipped when they are already 0 or 1.
			Vector4 br = new Vector4(
				(mDrawRegion.x == 0f) ? x0 : Mathf.Lerp(x0, x1, mDrawRegion.x),
				(mDrawRegion.y == 0f) ? y0 : Mathf.Lerp(y0, y1, mDrawRegion.y),
				(mDrawRegion.z == 1f) ? x1 : Mathf.Lerp(x0, x1, mDrawRegion.z),
				(mDrawRegion.w == 1f) ? y1 : Mathf.Lerp(y0, y1, mDrawRegion.w)
			);
			
			float minX = minWidth;
			float minY = minHeight;
			
			// A region narrower than minWidth is widened about its centre: a centre of 0 with a
			// minWidth of 120 gives -60 to 60.
			if (br.z - br.x < minX)
			{
				float center = (br.x + br.z) * 0.5f;
				br.x = Mathf.Round(center - minX * 0.5f);
				br.z = br.x + minX;
			}
			
			if (br.w - br.y < minY)
			{
				float center = (br.y + br.w) * 0.5f;
				br.y = Mathf.Round(center - minY * 0.5f);
				br.w = br.y + minY;
			}
			
			return br;
		}
	}
	
	/// <summary>
	/// Each side emits four vertices: corner i, the next corner (wrapping back to corner 0), and
	/// the centre twice, so each quad collapses into a triangle.
	/// </summary>
	protected void SimpleFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Vector2 uvMin = new Vector2(mOuterUV.xMin, mOuterUV.yMin);
		Vector2 uvMax = new Vector2(mOuterUV.xMax, mOuterUV.yMax);
		
		//頂点の色格納用
		Color colorShare = color;
		colorShare.a = finalAlpha;
		Color32 colorOffset = atlas.premultipliedAlpha ? NGUITools.ApplyPMA(colorShare) : colorShare;
		
		//左下・右下・右上・左上の絶対位置格納用
		Vector4 drawing = drawingDimensions;
		Vector3 center = new Vector3( (drawing.x + drawing.z) / 2 + centerOffset.x , (drawing.y + drawing.w) / 2 + centerOffset.y , 0);
		Vector3 edgeCenter = new Vector3( (drawing.x + drawing.z) / 2 , (drawing.y + drawing.w) / 2 , 0 );
		
		//左下・右下・右上・左上の相対座標格納用
		Vector2 uv_center = (uvMax + uvMin) / 2;
		Vector2 uvLength = uvMax - uvMin;
		// The UV radius is half the shorter UV extent, so the sampled circle stays inside the
		// sprite rect.
		float radius = (( uvLength.y > uvLength.x ) ? uvLength.x : uvLength.y) / 2;
		
		float radStep = 360f / mSides;//角度の計算（変数 radStepは n 角形における1辺から次の辺への角度間隔です。）
		float radian = radStep * ( Mathf.PI / 180.0f ) ;
		
		//頂点の配置
		for(int i = 0 ; i < this.mSides ; i++)
		{
			//画像の比率に応じて伸縮する頂点・中心座標間を大きくした影響で正規化前座標も変わるので要注意。
			Vector3 pos = new Vector2(Mathf.Sin(radian * i ), Mathf.Cos(radian * i ));
			Vector2 uv = new Vector2(pos.x, pos.y);
			
			// Both axes are scaled by width, so the base shape is regular even when the height
			// differs.
			Vector3 weightdPos = edgeCenter + pos * width / 2;

			pos = (weightdPos - center).normalized;
			float rad = (weightdPos - center).magnitude;
			// The ratio scales the distance from the offset centre: with no offset, a ratio of 0.5
			// moves corner 0 from 50 to 25 units above the centre.
			verts.Add( center +  pos * rad * mSidesRatio[i] );
			uvs.Add( uv_center + uv * radius );
			// Corner colours have their alpha scaled by finalAlpha and are premultiplied when the
			// atlas uses premultiplied alpha, as the centre vertices are.
			cols.Add( CornerColor(mVertexColor[i]) );

			//最後の頂点
			if(i == mSides - 1)
			{
				pos = new Vector2(Mathf.Sin(radian * 0), Mathf.Cos(radian * 0));
				uv = new Vector2(pos.x, pos.y);
				
				weightdPos = edgeCenter + pos * width / 2;
				
				pos = (weightdPos - center).normalized;
				rad = (weightdPos - center).magnitude;
				verts.Add( center +  pos * rad * mSidesRatio[0] );
				uvs.Add( uv_center + uv * radius );
				cols.Add( CornerColor(mVertexColor[0]) );
			}
			else
			{ //その他の頂点
				pos = new Vector2(Mathf.Sin(radian * (i+1) ), Mathf.Cos(radian * (i+1) ));
				uv = new Vector2(pos.x, pos.y);
				
				weightdPos = edgeCenter + pos * width / 2;

				pos = (weightdPos - center).normalized;
				rad = (weightdPos - center).magnitude;
				verts.Add( center +  pos * rad * mSidesRatio[i+1] );
				uvs.Add( uv_center + uv * radius );
				cols.Add( CornerColor(mVertexColor[ i + 1]) );
			}

			verts.Add( center );
			verts.Add( center );
			uvs.Add( uv_center );
			uvs.Add( uv_center );
			cols.Add( colorOffset );
			cols.Add( colorOffset );
		}
	}

	/// <summary>
	/// A corner keeps its own RGB and does not take the widget colour's RGB; only finalAlpha and
	/// premultiplication are shared with the centre.
	/// </summary>
	private Color32 CornerColor(Color c)
	{
		c.a *= finalAlpha;
		Color32 result = atlas.premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;
		return result;
	}

	#endregion

	public override void MakePixelPerfect ()
	{
		// Nothing changes unless a sprite can be resolved.
		if( !this.isValid ) { return; }
		
		base.MakePixelPerfect();
		
		Texture tex = mainTexture;
		UISpriteData sp = GetAtlasSprite();
		if( tex != null && sp != null )
		{
			int w = sp.width;
			int h = sp.height;

			int min = Mathf.Min( w , h );

			// Both sides are set to the smaller sprite dimension, so a 128x64 sprite gives a 64x64
			// polygon.
			this.width = this.height = min;
		}
	}

	protected List<float> mTempSidesRatio = new List<float>();
}
