/*
 * Lays out a list of elements (text runs, static sprites and animated sprites) left to right in
 * rows no wider than a set region, wrapping to new rows and stopping at an optional row limit.
 * Each change to the element list, font, atlas or region width runs ProcessElement. ProcessElement
 * moves every widget in use into per-instance pools, rebuilds the rows through GenElementList and
 * GenRowLineByText, stacks the rows downward, and then hands any unused pooled widgets back to the
 * shared GroupContainer. Widgets are taken from the local pool first, then from GroupContainer,
 * and are created new only when both are empty. Elements with a click handler get a collider and
 * listener, and presses and drags on them are forwarded to any attached scroll view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class UIGroup : UIWidgetContainer
{
    /// <summary>
    /// Font size for labels whose element leaves fontSize at zero, and the starting size of newly
    /// created labels.
    /// </summary>
    [HideInInspector][SerializeField] int mFontDefaultSize = 16;
    [HideInInspector][SerializeField] UIAtlas mAtlas;
    [HideInInspector][SerializeField] Font mTrueTypeFont;
    /// <summary>
    /// Horizontal gap handed to each RowLine; vertical gap added between stacked rows is mSpacingY.
    /// </summary>
    [HideInInspector][SerializeField] int mSpacingX;
    [HideInInspector][SerializeField] int mSpacingY;
    /// <summary>
    /// Row limit for a layout; zero or negative means unlimited, because every check requires
    /// mMaxRow &gt; 0.
    /// </summary>
    [HideInInspector][SerializeField] int mMaxRow;
    [HideInInspector][SerializeField] int mRegionWidth = 200;
    public int RegionWidth { get {
        return mRegionWidth;
      }
      set {
        // A full relayout reclaims and rebuilds every child widget, so it runs only when the width
        // really changes.
        if (mRegionWidth != value)
        {
            mRegionWidth = value;
            ProcessElement(widgetElement);
        }
      }
    }
    /// <summary>
    /// Height of the last layout: the sum of row heights plus one mSpacingY between each pair of
    /// rows, with no spacing after the last row.
    /// </summary>
    [HideInInspector][SerializeField] int mHeight = 1;
    public int height { get { return mHeight; } }
    /// <summary>
    /// Width of the widest row from the last layout; it is not serialized, so it reads zero until a
    /// layout has run.
    /// </summary>
    private int mWidth;
    public int width { get { return mWidth; } }

    public Font trueTypeFont
    {
        get
        {
            return mTrueTypeFont;
        }
        set
        {
            // Unlike RegionWidth, this setter relayouts even when the same font is assigned again;
            // labels are skipped entirely while the font is null.
            mTrueTypeFont = value;
            ProcessElement(widgetElement);
        }
    }

	/// <summary>
	/// Get or set the texture atlas used for the sprites and animated images.
	/// </summary>

	public UIAtlas atlas { get { return mAtlas; } set {
            // The relayout reassigns this atlas to every sprite and gif it places, including
            // widgets reused from pools.
            mAtlas = value; ProcessElement(widgetElement);
        }
    }

    [HideInInspector][SerializeField] protected int mDepth = 0;

    public int depth
    {
        get
        {
            return mDepth;
        }
        set
        {
            // Changing depth only renumbers widgets already in use, without a relayout: sprites
            // and gifs get depth + 1, labels depth + 2.
            if (mDepth != value)
            {
                mDepth = value;
                RefreshDepth(mDepth);
            }
        }
    }

	[System.NonSerialized] protected Vector3[] mCorners = new Vector3[4];

    [System.NonSerialized]
    private UIRoot mRoot;

    [System.NonSerialized]
    private UIRect mParent;

    Transform mTrans;

	/// <summary>
	/// Cached and usable version of the transform component.
	/// </summary>

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

    bool mParentFound = false;

	/// <summary>
	/// Root object, used to scale this object's pixel dimensions.
	/// </summary>

	public UIRoot root
	{
		get
		{
			// When a UIRect ancestor exists, its root is returned and the local search is never
			// run.
			if (parent != null) return mParent.root;
			if (!mRootSet)
			{
				mRootSet = true;
				mRoot = NGUITools.FindInParents<UIRoot>(cachedTransform);
			}
			return mRoot;
		}
	}

	/// <summary>
	/// Returns the first parent that's derived from UIRect.
	/// </summary>

	public UIRect parent
	{
		get
		{
			// The ancestor search runs only once, so a later reparenting is not picked up.
			if (!mParentFound)
			{
				mParentFound = true;
				mParent = NGUITools.FindInParents<UIRect>(cachedTransform.parent);
			}
			return mParent;
		}
	}

	bool mRootSet = false;

	public Vector2 pivotOffset {
		get {
			// The pivot is fixed at top-left, matching the pivot given to every created child
			// widget.
			return NGUIMath.GetPivotOffset(UIWidget.Pivot.TopLeft);
		}
	}

    /// <summary>
    /// Caches the optional scroll view used by the press and drag forwarding, and pushes the
    /// serialized depth onto the required UIWidget.
    /// </summary>
    void Awake()
    {
        dragScrollView = gameObject.GetComponent<UIDragBetterScrollView>();
        widget = gameObject.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.depth = mDepth;
            widget.alwaysVisiable = true;
        }
    }

    void Start () {
	}

    public GameObject uilabel;

    UIDragBetterScrollView dragScrollView;
    public UIDragChatScrollView dragChatScrollView;

    void OnEnable() {
        GroupContainer.AddToContainer(this);
        // ToArray gives a separate array, which is needed because SetText clears this same list
        // before adding the elements back.
        SetText(widgetElement.ToArray());
    }

	/// <summary>
	/// Widgets only move to the local pools here; on the next enable, the layout reuses them first
	/// and then flushes any leftovers to GroupContainer.
	/// </summary>
	void OnDisable()	{
		ReplacePool();
	}

    /// <summary>
    /// Replaces the whole element list; like InsertEnd and InsertFirst, it rebuilds the complete
    /// layout rather than patching it.
    /// </summary>
    public void SetText(params WidgetElement[] _widgetElements)
    {
        widgetElement.Clear();
        widgetElement.AddRange(_widgetElements);
        ProcessElement(widgetElement);
    }

    public void InsertEnd(WidgetElement _widgetElement)
    {
        widgetElement.Add(_widgetElement);
        ProcessElement(widgetElement);
    }

    public void InsertFirst(WidgetElement _widgetElement)
    {
        widgetElement.Insert(0, _widgetElement);
        ProcessElement(widgetElement);
    }

    private void RefreshDepth(int _depth)
    {
        // Must see the same in-use lists that the Create methods fill, so it only affects widgets
        // from the current layout.
        for (int i = 0; i < curUserSprite.Count; i++)
        {
            curUserSprite[i].depth = _depth + 1;
        }
        for (int i = 0; i < curUserLabel.Count; i++)
        {
            curUserLabel[i].depth = _depth + 2;
        }
        for (int i = 0; i < curUserGif.Count; i++)
        {
            curUserGif[i].depth = _depth + 1;
        }
    }

    /// <summary>
    /// Gets a label for the current layout and records it as in use, trying the local pool, then
    /// GroupContainer, then a new widget.
    /// </summary>
    private UILabel CreateLabel()
    {
        // Walks backwards so RemoveAt does not skip entries; it drops pooled labels whose objects
        // were destroyed, which compare equal to null in Unity.
        for (int i = labelPools.Count - 1; i >= 0; i--)
        {
            if (labelPools[i] == null)
            {
                labelPools.RemoveAt(i);
            }
        }
        UILabel label = null;
        if (labelPools.Count > 0)
        {
            label = labelPools[0];
            curUserLabel.Add(label);
            labelPools.RemoveAt(0);
        }
        else
        {
            label = GroupContainer.TakeOutLabel();
            if (label != null) curUserLabel.Add(label);
        }
        // A reused label keeps its earlier overflow, pivot and style, and only receives parent,
        // active state, font and depth; GenRowLineByText sets size, color and text afterwards.
        if (label != null)
        {
            Utils.SetTransParent(label.gameObject, this.transform);
            label.gameObject.SetActive(true);
            label.ambigiousFont = mTrueTypeFont;
            label.depth = mDepth + 2;
        }
        else{
            // A brand-new label is set up fully: top-left pivot, free resizing and default font
            // size, so it lines up with the row positions.
            label = NGUITools.AddWidget<UILabel>(this.gameObject);
            Utils.SetTransParent(label.gameObject, this.transform);
            label.name = "Label";
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
            label.ambigiousFont = mTrueTypeFont;
            label.depth = mDepth + 2;
            label.pivot = UIWidget.Pivot.TopLeft;
            label.fontStyle = FontStyle.Normal;
            label.fontSize = mFontDefaultSize;
            label.applyGradient = false;
            label.AssumeNaturalSize();
            curUserLabel.Add(label);
        }
        return label;
    }

    /// <summary>
    /// Works like CreateLabel for sprites: it prunes destroyed pooled entries, takes from the local
    /// pool, then GroupContainer, then creates one.
    /// </summary>
    private UISprite CreateSprite()
    {
        for (int i = spritePools.Count - 1; i >= 0; i--)
        {
            if (spritePools[i] == null)
            {
                spritePools.RemoveAt(i);
            }
        }
        UISprite sprite = null;
        if (spritePools.Count > 0)
        {
            sprite = spritePools[0];
            curUserSprite.Add(sprite);
            spritePools.RemoveAt(0);
        }
        else
        {
            sprite = GroupContainer.TakeOutSprite();
            if (sprite != null) curUserSprite.Add(sprite);
        }
        if (sprite != null)
        {
            sprite.depth = mDepth + 2;
            Utils.SetTransParent(sprite.gameObject, this.transform);
            sprite.gameObject.SetActive(true);
        }
        else {
            sprite = NGUITools.AddWidget<UISprite>(this.gameObject);
            sprite.name = "Sprite";
            sprite.atlas = mAtlas;
            sprite.depth = mDepth + 2;
            sprite.pivot = UIWidget.Pivot.TopLeft;
            sprite.type = UIBasicSprite.Type.Simple;
            curUserSprite.Add(sprite);
            Utils.SetTransParent(sprite.gameObject, this.transform);
        }
        return sprite;
    }

    /// <summary>
    /// Works like CreateSprite for gifs, but places them at mDepth itself rather than above it.
    /// </summary>
    private UIGif CreateGif()
    {
        for (int i = gifpools.Count - 1; i >= 0; i--)
        {
            if (gifpools[i] == null)
            {
                gifpools.RemoveAt(i);
            }
        }
        UIGif gif = null;
        if (gifpools.Count > 0)
        {
            gif = gifpools[0];
            curUserGif.Add(gif);
            gifpools.RemoveAt(0);
        }
        else
        {
            gif = GroupContainer.TakeOutGif();
            if (gif != null) curUserGif.Add(gif);
        }
        if (gif != null)
        {
            gif.depth = mDepth;
            Utils.SetTransParent(gif.gameObject, this.transform);
            gif.gameObject.SetActive(true);
        }
        else {
            gif = NGUITools.AddWidget<UIGif>(this.gameObject);
            gif.name = "Gif";
            gif.atlas = mAtlas;
            gif.depth = mDepth;
            gif.pivot = UIWidget.Pivot.TopLeft;
            gif.type = UIBasicSprite.Type.Simple;
            curUserGif.Add(gif);
            Utils.SetTransParent(gif.gameObject, this.transform);
        }
        return gif;
    }

    /// <summary>
    /// Moves every live in-use widget into the local pools and empties the in-use lists, so the
    /// next layout starts with nothing claimed; destroyed widgets are dropped.
    /// </summary>
    public void ReplacePool()
    {
        for (int i = 0; i < curUserLabel.Count; i++)
        {
            if (curUserLabel[i] != null)
            {
                labelPools.Add(curUserLabel[i]);
            }
        }
        curUserLabel.Clear();
        for (int i = 0; i < curUserSprite.Count; i++)
        {
            if (curUserSprite[i] != null)
            {
                spritePools.Add(curUserSprite[i]);
            }
        }
        curUserSprite.Clear();
        for (int i = 0; i < curUserGif.Count; i++)
        {
            if (curUserGif[i] != null)
            {
                gifpools.Add(curUserGif[i]);
            }
        }
        curUserGif.Clear();
    }

    /// <summary>
    /// Rebuilds the layout in a fixed order: reclaim widgets, build rows, position rows, then flush
    /// unused widgets to GroupContainer. The flush must come last, so that widgets reclaimed at the
    /// start can be reused before they are given away.
    /// </summary>
    private void ProcessElement(List<WidgetElement> widgetElements)
    {
        ReplacePool();
        List<RowLine> rowLines = GenElementList(widgetElements);
        // With no rows, the reclaimed widgets are flushed, and width and height keep their values
        // from the previous layout.
        if (rowLines.Count == 0)
        {
            ReplacePoolLabel();
            ReplacePoolSpreite();
            ReplacePoolGif();
            return;
        }
        int y = 0;
        mHeight = 0;
        mWidth = 0;
        for (int i = 0; i < rowLines.Count; i++)
        {
            // Example: with row heights 20 and 30 and mSpacingY 4, the rows are placed at y 0 and
            // -24, and mHeight becomes 20 + 4 + 30 = 54.
            rowLines[i].ResetHeight(y);
            y -= (rowLines[i].lineHeight + mSpacingY);
            mHeight += rowLines[i].lineHeight + ((i < rowLines.Count - 1) ? mSpacingY : 0);
            if (rowLines[i].lineWidth > mWidth)
            {
                mWidth = rowLines[i].lineWidth;
            }
        }
        ReplacePoolLabel();
        ReplacePoolSpreite();
        ReplacePoolGif();
    }

    /// <summary>
    /// Turns elements into rows in order: widgetType 0 is text, 1 is a sprite, 2 is a gif, and
    /// other values are ignored. It returns early once the row limit stops further placement.
    /// </summary>
    private List<RowLine> GenElementList(List<WidgetElement> widgetElements)
    {
        List<RowLine> rowLines = new List<RowLine>();
        RowLine curRowLine = null;
        for (int i = 0; i < widgetElements.Count; i++)
        {
            int type = widgetElements[i].widgetType;
            switch (type)
            {
                case 0:
                    LabelElement labelElement = widgetElements[i] as LabelElement;
                    // Text needs a font to be measured and split, so text elements are skipped
                    // while no font is set.
                    if (labelElement != null && mTrueTypeFont != null)
                    {
                        if (curRowLine == null)
                        {
                            curRowLine = new RowLine(mRegionWidth, mSpacingX);
                            rowLines.Add(curRowLine);
                        }
                        // A true result means the row limit was reached, so later elements are not
                        // placed. The out value is the last row, so the next sprite can sit after
                        // the text on that row.
                        if (GenRowLineByText(labelElement, curRowLine, rowLines, out curRowLine))
                        {
                            return rowLines;
                        }
                    }
                    break;
                case 1:
                    SpriteElement spriteElement = widgetElements[i] as SpriteElement;
                    if (spriteElement != null)
                    {
                        UISprite curSprite = CreateSprite();
                        curSprite.atlas = mAtlas;
                        curSprite.spriteName = spriteElement.spriteName;
                        AddEventListener(spriteElement, curSprite);
                        // The sprite first takes its natural size from the atlas; a positive width
                        // or height in the element then overrides that dimension alone.
                        curSprite.MakePixelPerfect();
                        if (spriteElement.width > 0)
                        {
                            curSprite.width = spriteElement.width;
                        }
                        if (spriteElement.height > 0)
                        {
                            curSprite.height = spriteElement.height;
                        }
                        if (curRowLine == null)
                        {
                            if (mMaxRow > 0 && rowLines.Count >= mMaxRow)
                            {
                                // A sprite that cannot be placed goes back to the local pool and
                                // out of the in-use list, so the final flush returns it to
                                // GroupContainer.
                                spritePools.Add(curSprite);
                                curUserSprite.Remove(curSprite);
                                return rowLines;
                            }
                            curRowLine = new RowLine(mRegionWidth, mSpacingX);
                            curRowLine.AddWidget(curSprite);
                            rowLines.Add(curRowLine);
                        }
                        else
                        {
                            // Example: with 50 pixels left on the row and a sprite 64 wide, the
                            // sprite opens a new row; a sprite 50 wide would still fit.
                            if (curRowLine.lineSurplus >= curSprite.width)
                            {
                                curRowLine.AddWidget(curSprite);
                            }
                            else
                            {
                                if (mMaxRow > 0 && rowLines.Count >= mMaxRow)
                                {
                                    spritePools.Add(curSprite);
                                    curUserSprite.Remove(curSprite);
                                    return rowLines;
                                }
                                curRowLine = new RowLine(mRegionWidth, mSpacingX);
                                curRowLine.AddWidget(curSprite);
                                rowLines.Add(curRowLine);
                            }
                        }
                    }
                    break;
                case 2:
                    GifElement gifElement = widgetElements[i] as GifElement;
                    if (gifElement != null)
                    {
                        // The gif follows the same placement rules as a sprite; its frame grid,
                        // frame time and wrap mode come from the element.
                        UIGif curSprite = CreateGif();
                        curSprite.atlas = mAtlas;
                        curSprite.spriteName = gifElement.spriteName;
                        curSprite.horizontalCount = gifElement.horCount;
                        curSprite.verticalCount = gifElement.verCount;
                        curSprite.frameTime = gifElement.time;
                        curSprite.wrapMode = gifElement.wrapMode;
                        AddEventListener(gifElement, curSprite);
                        curSprite.MakePixelPerfect();
                        if (gifElement.width > 0)
                        {
                            curSprite.width = gifElement.width;
                        }
                        if (gifElement.height > 0)
                        {
                            curSprite.height = gifElement.height;
                        }
                        if (curRowLine == null)
                        {
                            if (mMaxRow > 0 && rowLines.Count >= mMaxRow)
                            {
                                gifpools.Add(curSprite);
                                curUserGif.Remove(curSprite);
                                return rowLines;
                            }
                            curRowLine = new RowLine(mRegionWidth, mSpacingX);
                            curRowLine.AddWidget(curSprite);
                            rowLines.Add(curRowLine);
                        }
                        else
                        {
                            if (curRowLine.lineSurplus >= curSprite.width)
                            {
                                curRowLine.AddWidget(curSprite);
                            }
                            else
                            {
                                if (mMaxRow > 0 && rowLines.Count >= mMaxRow)
                                {
                                    gifpools.Add(curSprite);
                                    curUserGif.Remove(curSprite);
                                    return rowLines;
                                }
                                curRowLine = new RowLine(mRegionWidth, mSpacingX);
                                curRowLine.AddWidget(curSprite);
                                rowLines.Add(curRowLine);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        return rowLines;
    }

    /// <summary>
    /// Splits a text element across rows. The first piece fills the space left on the current row,
    /// and each later non-empty piece opens a new row with its own label. It returns true when the
    /// row limit stops the text.
    /// </summary>
    private bool GenRowLineByText(LabelElement _labelElement, RowLine _lastRowline, List<RowLine> _rowLines, out RowLine _curRowline)
    {
        UILabel curLabel = CreateLabel();
        curLabel.fontSize = _labelElement.fontSize == 0 ? mFontDefaultSize : _labelElement.fontSize;
        curLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        // The split uses both the remaining width of the current row and the full region width.
        string[] texts = curLabel.CalcurlateRowText(_labelElement.text, _lastRowline.lineSurplus, mRegionWidth);
        _curRowline = _lastRowline;
        if (texts.Length != 0)
        {
            // An empty first piece adds nothing to the current row, so text that does not fit
            // begins on the next row.
            if (!string.IsNullOrEmpty(texts[0]))
            {
                curLabel.text = texts[0];
                curLabel.width = 0;
                curLabel.color = _labelElement.color;
                curLabel.AssumeNaturalSize();
                _lastRowline.AddWidget(curLabel);
                AddEventListener(_labelElement, curLabel);
            }
            for (int i = 1; i < texts.Length; i++)
            {
                if (!string.IsNullOrEmpty(texts[i]))
                {
                    // When the limit is already reached before a new row is opened, the remaining
                    // pieces are dropped.
                    if (mMaxRow > 0 && _rowLines.Count >= mMaxRow)
                    {
                        return true;
                    }
                    curLabel = CreateLabel();
                    curLabel.fontSize = _labelElement.fontSize == 0 ? mFontDefaultSize : _labelElement.fontSize;
                    curLabel.color = _labelElement.color;
                    curLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                    curLabel.width = 0;
                    _curRowline = new RowLine(mRegionWidth, mSpacingX);
                    _rowLines.Add(_curRowline);
                    // The new row is the last one allowed, so only the text before the first
                    // newline is kept on it.
                    if (mMaxRow > 0 && _rowLines.Count >= mMaxRow)
                    {
                        curLabel.text = texts[i].Split('\n')[0];
                        curLabel.AssumeNaturalSize();
                        AddEventListener(_labelElement, curLabel);
                        _curRowline.AddWidget(curLabel);
                        return true;
                    }
                    curLabel.text = texts[i];
                    curLabel.AssumeNaturalSize();
                    AddEventListener(_labelElement, curLabel);
                    _curRowline.AddWidget(curLabel);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Finds the element stored on the clicked widget's listener and calls its handler with the
    /// element's own parameter.
    /// </summary>
    private void OnClickWidget(GameObject _go)
    {
        if (_go != null)
        {
            UIEventListener widget = _go.GetComponent<UIEventListener>();
            WidgetElement widgetElement = widget.parameter as WidgetElement;
            if (widget != null && widgetElement != null && widgetElement.onClick != null)
            {
                widgetElement.onClick(widgetElement.parameter);
            }
        }
    }

    /// <summary>
    /// Clickable widgets capture input through their colliders, so drags are passed on to let the
    /// scroll views keep scrolling.
    /// </summary>
    private void OnDragWidget(GameObject _go, Vector2 delta)
    {
        if (dragScrollView != null)
        {
            dragScrollView.OnDrag(delta);
        }

        if (dragChatScrollView != null) {
            dragChatScrollView.OnDrag(delta);
        }

    }

    private void OnPressWidget(GameObject _go, bool state)
    {
        if (dragScrollView != null)
        {
            dragScrollView.OnPress(state);
        }
        if (dragChatScrollView != null)
        {
            dragChatScrollView.OnPress(state);
        }
    }

    /// <summary>
    /// Pooled widgets can still carry a collider and listener from an earlier use, so elements
    /// without a handler have both disabled rather than left active.
    /// </summary>
    private void AddEventListener(WidgetElement _widgetElement, UIWidget _widget) {
        if (_widgetElement != null)
        {
            if (_widgetElement.onClick != null)
            {
                // The collider is added and explicitly enabled, since a reused widget may have had
                // it disabled by the branch below.
                NGUITools.AddWidgetCollider(_widget.gameObject);
                _widget.GetComponent<BoxCollider>().enabled = true;
                UIEventListener widget = UIEventListener.Get(_widget.gameObject);
                widget.enabled = true;
                widget.parameter = _widgetElement;
                widget.onClick = OnClickWidget;
                widget.onDrag = OnDragWidget;
                widget.onPress = OnPressWidget;
            }
            else
            {
                BoxCollider collider = _widget.GetComponent<BoxCollider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
                UIEventListener widget = _widget.GetComponent<UIEventListener>();
                if (widget != null)
                {
                    widget.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Gives the whole local label pool to GroupContainer and empties it; ProcessElement calls this
    /// after layout so only unused labels leave.
    /// </summary>
    public void ReplacePoolLabel()
    {
        if (labelPools.Count > 0)
        {
            GroupContainer.ReplacePoolLabel(labelPools);
            labelPools.Clear();
        }
    }

    public void ReplacePoolSpreite()
    {
        if (spritePools.Count > 0)
        {
            GroupContainer.ReplacePoolSpreite(spritePools);
            spritePools.Clear();
        }
    }

    public void ReplacePoolGif()
    {
        if (gifpools.Count > 0)
        {
            GroupContainer.ReplacePoolGif(gifpools);
            gifpools.Clear();
        }
    }

	/// <summary>
	/// Local pools hold widgets reclaimed from the previous layout until they are reused or flushed
	/// to GroupContainer.
	/// </summary>
	private List<UILabel> labelPools = new List<UILabel>();
	private List<UISprite> spritePools = new List<UISprite>();
	private List<UIGif> gifpools = new List<UIGif>();

    /// <summary>
    /// Widgets placed by the current layout; ReplacePool and RefreshDepth act on these lists.
    /// </summary>
    private List<UILabel> curUserLabel = new List<UILabel>();
    private List<UISprite> curUserSprite = new List<UISprite>();
    private List<UIGif> curUserGif = new List<UIGif>();
    /// <summary>
    /// The element list that every layout is rebuilt from.
    /// </summary>
    private List<WidgetElement> widgetElement = new List<WidgetElement>();
    private UIWidget widget;
}
