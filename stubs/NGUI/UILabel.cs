// Stand-in for NGUI (Tasharen's UI library for Unity): UILabel, a widget printing text; its size follows the text as the overflow setting asks.
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8, OutlineShadow }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	// Told of every label that wakes up (the language editor fills its text).
	static public System.Action<UILabel> createLabelNotif;

	[HideInInspector][SerializeField] Object mFont;
	[HideInInspector][SerializeField] string mText = "";
	[HideInInspector][SerializeField] int mFontSize = 16;
	[HideInInspector][SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[HideInInspector][SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[HideInInspector][SerializeField] Effect mEffectStyle = Effect.None;
	[HideInInspector][SerializeField] bool mApplyGradient = false;
	[HideInInspector][SerializeField] int mSpacingY = 0;

	// Colour and style tags ([ff0000], [-], [b], [url=...]) take no room.
	static readonly Regex sSymbol = new Regex(@"\G\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	string mProcessedText = "";
	Vector2 mPrintedSize;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			ProcessText();
		}
	}

	public Object ambigiousFont
	{
		get { return mFont; }
		set { if (mFont != value) { mFont = value; ProcessText(); } }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			value = Mathf.Clamp(value, 0, 256);
			if (mFontSize != value) { mFontSize = value; ProcessText(); }
		}
	}

	public FontStyle fontStyle
	{
		get { return mFontStyle; }
		set { if (mFontStyle != value) { mFontStyle = value; MarkAsChanged(); } }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { if (mOverflow != value) { mOverflow = value; ProcessText(); } }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { if (mEffectStyle != value) { mEffectStyle = value; MarkAsChanged(); } }
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set { if (mApplyGradient != value) { mApplyGradient = value; MarkAsChanged(); } }
	}

	// The text as printed: wrapped to the width.
	public string processedText { get { return mProcessedText; } }

	public Vector2 printedSize { get { return mPrintedSize; } }

	protected override void Awake ()
	{
		base.Awake();
		if (createLabelNotif != null) createLabelNotif(this);
	}

	protected override void OnStart ()
	{
		base.OnStart();
		ProcessText();
	}

	// Width of a character: wide (CJK) ones take the font size, the others half of it.
	float Advance (char c) { return c >= 0x2E80 ? mFontSize : mFontSize * 0.5f; }

	float lineHeight { get { return mFontSize + mSpacingY; } }

	// End of the line that starts at start and fits in maxWidth (a line break ends it too).
	int FitLine (string s, int start, float maxWidth)
	{
		float x = 0f;
		int i = start;
		while (i < s.Length && s[i] != '\n')
		{
			if (s[i] == '[')
			{
				Match m = sSymbol.Match(s, i);
				if (m.Success) { i += m.Length; continue; }
			}
			x += Advance(s[i]);
			if (x > maxWidth) break;
			++i;
		}
		return i;
	}

	// The text with a line break wherever a line is full; size is the room it takes.
	string Wrap (string s, float maxWidth, out Vector2 size)
	{
		size = Vector2.zero;
		if (s.Length == 0) return s;
		StringBuilder sb = new StringBuilder();
		float widest = 0f;
		int lines = 0;
		int i = 0;
		do
		{
			int end = FitLine(s, i, maxWidth);
			if (end == i && i < s.Length && s[i] != '\n') ++end;
			// Break after the last space, when the line has one
			if (end < s.Length && s[end] != '\n')
			{
				int sp = s.LastIndexOf(' ', end - 1, end - i);
				if (sp > i) end = sp + 1;
			}
			string line = s.Substring(i, end - i);
			if (lines > 0) sb.Append('\n');
			sb.Append(line);
			widest = Mathf.Max(widest, LineWidth(line));
			++lines;
			i = end;
			if (i < s.Length && s[i] == '\n') ++i;
		}
		while (i < s.Length);
		size = new Vector2(widest, lines * lineHeight - mSpacingY);
		return sb.ToString();
	}

	float LineWidth (string line)
	{
		float x = 0f;
		for (int i = 0; i < line.Length; )
		{
			if (line[i] == '[')
			{
				Match m = sSymbol.Match(line, i);
				if (m.Success) { i += m.Length; continue; }
			}
			x += Advance(line[i++]);
		}
		return x;
	}

	// Wraps the text and resizes the label as its overflow setting asks.
	void ProcessText ()
	{
		bool free = mOverflow == Overflow.ResizeFreely;
		mProcessedText = Wrap(mText, free ? float.MaxValue : mWidth, out mPrintedSize);
		if (free) SetDimensions(Mathf.CeilToInt(mPrintedSize.x), Mathf.CeilToInt(mPrintedSize.y));
		else if (mOverflow == Overflow.ResizeHeight) SetDimensions(mWidth, Mathf.CeilToInt(mPrintedSize.y));
		MarkAsChanged();
	}

	// Makes the label as big as its text printed on lines of unlimited width.
	public void AssumeNaturalSize ()
	{
		Vector2 size;
		Wrap(mText, float.MaxValue, out size);
		int w = Mathf.RoundToInt(size.x), h = Mathf.RoundToInt(size.y);
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		SetDimensions(w, h);
		ProcessText();
	}

	// Splits the text for a row that has firstWidth left: the first part fills that row,
	// the rest is wrapped at regionWidth, one line break per row.
	public string[] CalcurlateRowText (string text, int firstWidth, int regionWidth)
	{
		if (string.IsNullOrEmpty(text)) return new string[0];
		int end = FitLine(text, 0, firstWidth);
		string first = text.Substring(0, end);
		if (end < text.Length && text[end] == '\n') ++end;
		if (end >= text.Length) return new string[] { first };
		Vector2 size;
		return new string[] { first, Wrap(text.Substring(end), regionWidth, out size) };
	}
}
