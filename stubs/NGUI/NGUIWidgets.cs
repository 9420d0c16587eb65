// Stand-in for NGUI: widgets (label, sprite, texture) keeping their state, nothing drawn.
using System.Text.RegularExpressions;
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping { None, AlphaClip, SoftClip }
}

public class UIFont : MonoBehaviour { }

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }
	/// <summary>
	/// No lower bound is applied, so a zero or negative size is kept as given; NGUI raises a width
	/// or height below the widget's minimum to that minimum.
	/// </summary>
	public int width { get { return mWidth; } set { mWidth = value; OnResize(); } }
	public int height { get { return mHeight; } set { mHeight = value; OnResize(); } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	protected virtual void OnResize() { }
	/// <summary>
	/// Does nothing for a plain widget here; NGUI's widget rounds its local position to whole units
	/// and resets its scale when made pixel-perfect.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	[SerializeField] Shader mShader;
	public Texture mainTexture;
	public Material material;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	public Shader shader
	{
		get { return material != null ? material.shader : mShader; }
		set { mShader = value; }
	}
}

// Size follows text: a character is fontSize/2 wide, a line fontSize high; colour tags take no room.
public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] int mMaxLineCount;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	public UIFont bitmapFont;
	public Font trueTypeFont;

	public string text { get { return mText; } set { mText = value ?? ""; Fit(); } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; Fit(); } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Fit(); } }
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; Fit(); } }
	public bool multiLine { get { return mMaxLineCount != 1; } set { maxLineCount = value ? 0 : 1; } }

	string[] Lines()
	{
		string plain = Regex.Replace(mText, @"\[([0-9a-fA-F]{6}|-|/?[bisu]|/?su[bp])\]", "");
		return mMaxLineCount == 1 ? new[] { plain.Replace('\n', ' ') } : plain.Split('\n');
	}

	int TextWidth(string[] lines)
	{
		int w = 0;
		foreach (string l in lines) w = System.Math.Max(w, l.Length * mFontSize / 2);
		return w;
	}

	void Fit()
	{
		string[] lines = Lines();
		if (mOverflow == Overflow.ResizeFreely)
		{
			mWidth = TextWidth(lines);
			mHeight = lines.Length * mFontSize;
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			int n = 0;
			foreach (string l in lines)
				n += System.Math.Max(1, (l.Length * mFontSize / 2 + mWidth - 1) / System.Math.Max(1, mWidth));
			if (mMaxLineCount > 0) n = System.Math.Min(n, mMaxLineCount);
			mHeight = n * mFontSize;
		}
	}

	protected override void OnResize() { Fit(); }

	public override void MakePixelPerfect()
	{
		string[] lines = Lines();
		if (mOverflow != Overflow.ResizeHeight) mWidth = TextWidth(lines);
		mHeight = lines.Length * mFontSize;
		Fit();
	}
}
