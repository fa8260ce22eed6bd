// Stand-in for the NGUI UI library's drawables: UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture, UIAtlas, UISpriteData, UIPanel.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Anything with a rectangle, an alpha and four edge anchors.</summary>
public abstract class UIRect : MonoBehaviour
{
	/// <summary>One edge anchor: a point between the target's two edges (relative 0..1) plus a pixel offset.</summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			Set(relative, absolute);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	bool mInitDone;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	/// <summary>Alpha times the alpha of the rectangles above it.</summary>
	public virtual float finalAlpha
	{
		get
		{
			Transform p = transform.parent;
			UIRect r = p != null ? p.GetComponentInParent<UIRect>() : null;
			return r != null ? alpha * r.finalAlpha : alpha;
		}
	}

	/// <summary>Corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public abstract Vector3[] worldCorners { get; }

	public bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	public void SetAnchor(Transform t)
	{
		leftAnchor.Set(t, 0f, 0f);
		rightAnchor.Set(t, 1f, 0f);
		bottomAnchor.Set(t, 0f, 0f);
		topAnchor.Set(t, 1f, 0f);
		ResetAnchors();
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		ResetAnchors();
	}

	/// <summary>Anchors are read afresh at every update, so there is nothing cached to drop.</summary>
	public void ResetAnchors() { }

	public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }

	public void UpdateAnchors() { if (isAnchored) OnAnchor(); }

	/// <summary>Runs once, when first enabled (or first updated).</summary>
	protected virtual void OnInit() { }

	protected void CheckInit()
	{
		if (mInitDone) return;
		mInitDone = true;
		OnInit();
	}

	protected virtual void OnEnable() { CheckInit(); }

	/// <summary>Frame update: follows the anchors, then the subclass's own update. Public: callers force it.</summary>
	public void Update()
	{
		CheckInit();
		UpdateAnchors();
		OnUpdate();
	}

	protected virtual void OnUpdate() { }

	protected abstract void OnAnchor();

	/// <summary>Value of an anchor in the parent's space: a point between the target's edges, or the target's position.</summary>
	protected float GetAnchorValue(AnchorPoint a, bool horizontal)
	{
		Transform parent = transform.parent;
		UIRect r = a.target.GetComponent<UIRect>();
		float lo, hi;
		if (r != null)
		{
			Vector3[] wc = r.worldCorners;
			Vector3 c0 = parent != null ? parent.InverseTransformPoint(wc[0]) : wc[0];
			Vector3 c2 = parent != null ? parent.InverseTransformPoint(wc[2]) : wc[2];
			lo = horizontal ? c0.x : c0.y;
			hi = horizontal ? c2.x : c2.y;
		}
		else
		{
			Vector3 p = parent != null ? parent.InverseTransformPoint(a.target.position) : a.target.position;
			lo = hi = horizontal ? p.x : p.y;
		}
		return Mathf.Lerp(lo, hi, a.relative) + a.absolute;
	}
}

/// <summary>A rectangle with a colour, depth, size and pivot.</summary>
public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(value, minWidth); } }

	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(value, minHeight); } }

	public void SetDimensions(int w, int h) { width = w; height = h; }

	/// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			Transform t = transform;
			for (int i = 0; i < 4; i++) c[i] = t.TransformPoint(c[i]);
			return c;
		}
	}

	/// <summary>The drawn rectangle in local space: left, bottom, right, top.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	/// <summary>Slice border in pixels: left, bottom, right, top.</summary>
	public virtual Vector4 border { get { return Vector4.zero; } set { } }

	public virtual Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } set { } }

	public virtual Material material { get { return null; } set { } }

	/// <summary>Bounds of the corners in relativeParent's space (world space when null).</summary>
	public Bounds CalculateBounds(Transform relativeParent)
	{
		Vector3[] c = worldCorners;
		if (relativeParent != null) for (int i = 0; i < 4; i++) c[i] = relativeParent.InverseTransformPoint(c[i]);
		Bounds b = new Bounds(c[0], Vector3.zero);
		for (int i = 1; i < 4; i++) b.Encapsulate(c[i]);
		return b;
	}

	/// <summary>Rounds the position to whole pixels and makes the size even where the pivot is centred.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
	}

	/// <summary>Fills the geometry; the plain widget draws nothing.</summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	protected override void OnAnchor()
	{
		Vector2 po = pivotOffset;
		Vector3 pos = transform.localPosition;
		float l = pos.x - po.x * mWidth, b = pos.y - po.y * mHeight;
		float r = l + mWidth, t = b + mHeight;
		if (leftAnchor.target != null) l = GetAnchorValue(leftAnchor, true);
		if (rightAnchor.target != null) r = GetAnchorValue(rightAnchor, true);
		if (bottomAnchor.target != null) b = GetAnchorValue(bottomAnchor, false);
		if (topAnchor.target != null) t = GetAnchorValue(topAnchor, false);
		mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(r - l));
		mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(t - b));
		pos.x = l + po.x * mWidth;
		pos.y = b + po.y * mHeight;
		transform.localPosition = pos;
	}
}

/// <summary>Common part of sprites and textures: how the image is drawn.</summary>
public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected Flip mFlip = Flip.Nothing;

	public virtual Type type { get { return mType; } set { mType = value; } }
	public Flip flip { get { return mFlip; } set { mFlip = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

/// <summary>One sprite's rectangle in its atlas, in pixels.</summary>
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

/// <summary>A texture packed with many sprites, looked up by name.</summary>
public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public float pixelSize = 1f;
	[SerializeField] bool mPremultipliedAlpha;

	public bool premultipliedAlpha { get { return mPremultipliedAlpha; } set { mPremultipliedAlpha = value; } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < spriteList.Count; i++)
			if (spriteList[i] != null && spriteList[i].name == name) return spriteList[i];
		return null;
	}
}

/// <summary>A widget drawing one sprite of an atlas.</summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[System.NonSerialized] protected UISpriteData mSprite;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; mSprite = null; } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { if (mSpriteName != value) { mSpriteName = value; mSprite = null; } }
	}

	/// <summary>The sprite's data in the atlas, or null when the atlas has no sprite of that name.</summary>
	public UISpriteData GetAtlasSprite()
	{
		if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}

	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }

	public override Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return sp == null ? Vector4.zero : new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
		}
		set { }
	}

	/// <summary>Simple and filled sprites take the sprite's size in the atlas.</summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp != null && (type == Type.Simple || type == Type.Filled))
		{
			float ps = mAtlas.pixelSize;
			int w = Mathf.RoundToInt(ps * (sp.width + sp.paddingLeft + sp.paddingRight));
			int h = Mathf.RoundToInt(ps * (sp.height + sp.paddingTop + sp.paddingBottom));
			if ((w & 1) == 1) ++w;
			if ((h & 1) == 1) ++h;
			width = w;
			height = h;
		}
		base.MakePixelPerfect();
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (GetAtlasSprite() == null) return;
		Vector4 v = drawingDimensions;
		Color32 c = color;
		verts.Add(new Vector3(v.x, v.y)); verts.Add(new Vector3(v.x, v.w)); verts.Add(new Vector3(v.z, v.w)); verts.Add(new Vector3(v.z, v.y));
		uvs.Add(new Vector2(0f, 0f)); uvs.Add(new Vector2(0f, 1f)); uvs.Add(new Vector2(1f, 1f)); uvs.Add(new Vector2(1f, 0f));
		for (int i = 0; i < 4; i++) cols.Add(c);
	}
}

/// <summary>A widget drawing a whole texture (or the uvRect part of it).</summary>
public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public override Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
		set { mTexture = value; }
	}

	public override Material material { get { return mMat; } set { mMat = value; } }

	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	/// <summary>Takes the texture's size (the uvRect part of it).</summary>
	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			int w = Mathf.RoundToInt(tex.width * mRect.width);
			int h = Mathf.RoundToInt(tex.height * mRect.height);
			if ((w & 1) == 1) ++w;
			if ((h & 1) == 1) ++h;
			width = w;
			height = h;
		}
		base.MakePixelPerfect();
	}
}

/// <summary>A widget showing text. Without fonts, text is measured as fixed-width characters of fontSize.</summary>
public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; FitText(); }
	}

	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; FitText(); } }

	/// <summary>Size the text takes: the longest line by the line count.</summary>
	public Vector2 printedSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			for (int i = 0; i < lines.Length; i++) longest = Mathf.Max(longest, lines[i].Length);
			return new Vector2(longest * mFontSize * 0.5f, lines.Length * mFontSize);
		}
	}

	/// <summary>Resizing overflow modes make the widget take the text's size.</summary>
	void FitText()
	{
		Vector2 s = printedSize;
		if (mOverflow == Overflow.ResizeFreely) { width = Mathf.CeilToInt(s.x); height = Mathf.CeilToInt(s.y); }
		else if (mOverflow == Overflow.ResizeHeight) height = Mathf.CeilToInt(s.y);
	}

	public override string ToString() { return mText; }
}

/// <summary>A group of widgets with a shared alpha, depth and optional clipping rectangle.</summary>
public class UIPanel : UIRect
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
	public delegate void OnClippingMoved(UIPanel panel);

	public static List<UIPanel> list = new List<UIPanel>();

	public OnClippingMoved onClipMove;
	public int startingRenderQueue = 3000;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] int mSortingOrder;
	[SerializeField] Clipping mClipping = Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }

	/// <summary>Clip rectangle in local space: centre x, centre y, width, height.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { if (mClipRange != value) { mClipRange = value; FireClipMove(); } }
	}

	/// <summary>Moves the clip rectangle; scrolling shifts this opposite to the panel's position.</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { if (mClipOffset != value) { mClipOffset = value; FireClipMove(); } }
	}

	/// <summary>The visible rectangle in local space (the screen when not clipped).</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping != Clipping.None)
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			return new Vector4(0f, 0f, Screen.width, Screen.height);
		}
	}

	public Vector2 GetViewSize()
	{
		Vector4 r = finalClipRegion;
		return new Vector2(r.z, r.w);
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			Transform t = transform;
			return new Vector3[] { t.TransformPoint(new Vector3(x0, y0)), t.TransformPoint(new Vector3(x0, y1)), t.TransformPoint(new Vector3(x1, y1)), t.TransformPoint(new Vector3(x1, y0)) };
		}
	}

	/// <summary>Whether any part of the widget lies inside the clip rectangle (always, when not clipped).</summary>
	public bool IsVisible(UIWidget w)
	{
		if (w == null) return false;
		if (mClipping == Clipping.None || mClipping == Clipping.ConstrainButDontClip) return true;
		Vector4 r = finalClipRegion;
		float hx = r.z * 0.5f, hy = r.w * 0.5f;
		Vector3[] wc = w.worldCorners;
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		for (int i = 0; i < 4; i++)
		{
			Vector3 p = transform.InverseTransformPoint(wc[i]);
			minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
			minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
		}
		return maxX >= r.x - hx && minX <= r.x + hx && maxY >= r.y - hy && minY <= r.y + hy;
	}

	/// <summary>The panel that holds trans (trans itself or an ancestor); one is added to the root when asked and missing.</summary>
	public static UIPanel Find(Transform trans, bool createIfMissing)
	{
		if (trans == null) return null;
		UIPanel p = trans.GetComponentInParent<UIPanel>();
		if (p == null && createIfMissing) p = trans.root.gameObject.AddComponent<UIPanel>();
		return p;
	}

	protected override void OnEnable() { base.OnEnable(); if (!list.Contains(this)) list.Add(this); }
	protected void OnDisable() { list.Remove(this); }

	void FireClipMove() { if (onClipMove != null) onClipMove(this); }

	/// <summary>A panel's rectangle is its clip region; it does not follow anchors here.</summary>
	protected override void OnAnchor() { }
}
