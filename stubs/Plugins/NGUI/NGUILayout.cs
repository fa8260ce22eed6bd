// Stand-in for the NGUI UI library's layout and scrolling: UIGrid, UITable, UIScrollView, UIProgressBar/UISlider/UIScrollBar, SpringPanel, UICenterOnClick, UIAnchor, UIRoot, UIViewport.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its children out in equal cells, in rows (Horizontal) or columns (Vertical).</summary>
public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	protected bool mReposition;

	/// <summary>
	/// Names are compared ordinally, by character codes. NGUI's grid compares them with
	/// string.Compare, which is culture-aware, so names that differ in case or accents can sort in
	/// a different order.
	/// </summary>
	public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	/// <summary>The children to lay out, in layout order (inactive ones left out when hideInactive).
	/// A custom sort set by code is used under Custom sorting, and also when no other sorting is chosen.</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		if (arrangement != Arrangement.CellSnap)
		{
			if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
			else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
			else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
			else if (onCustomSort != null && (sorting == Sorting.Custom || sorting == Sorting.None)) list.Sort(onCustomSort);
			else if (sorting == Sorting.Custom) Sort(list);
		}
		return list;
	}

	public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

	protected virtual void Sort(List<Transform> list) { }

	protected virtual void Start() { Reposition(); }

	protected virtual void Update() { if (mReposition) Reposition(); }

	/// <summary>Puts cell i at (column * cellWidth, -row * cellHeight), then shifts the block so the pivot sits at the origin.</summary>
	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		if (arrangement == Arrangement.CellSnap)
		{
			for (int i = 0; i < list.Count; i++)
			{
				Vector3 p = list[i].localPosition;
				if (cellWidth > 0f) p.x = Mathf.Round(p.x / cellWidth) * cellWidth;
				if (cellHeight > 0f) p.y = Mathf.Round(p.y / cellHeight) * cellHeight;
				list[i].localPosition = p;
			}
		}
		else
		{
			int line = 0, index = 0, maxLine = 0, maxIndex = 0;
			for (int i = 0; i < list.Count; i++)
			{
				float z = list[i].localPosition.z;
				list[i].localPosition = arrangement == Arrangement.Horizontal
					? new Vector3(cellWidth * index, -cellHeight * line, z)
					: new Vector3(cellWidth * line, -cellHeight * index, z);
				maxIndex = Mathf.Max(maxIndex, index);
				maxLine = Mathf.Max(maxLine, line);
				if (++index >= maxPerLine && maxPerLine > 0) { index = 0; ++line; }
			}
			if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
			{
				int cols = arrangement == Arrangement.Horizontal ? maxIndex : maxLine;
				int rows = arrangement == Arrangement.Horizontal ? maxLine : maxIndex;
				Vector2 po = NGUIMath.GetPivotOffset(pivot);
				float fx = Mathf.Lerp(0f, cols * cellWidth, po.x);
				float fy = Mathf.Lerp(-rows * cellHeight, 0f, po.y);
				for (int i = 0; i < list.Count; i++)
				{
					Vector3 p = list[i].localPosition;
					p.x -= fx;
					p.y -= fy;
					list[i].localPosition = p;
				}
			}
		}
		if (onReposition != null) onReposition();
	}
}

/// <summary>Lays its children out in a table whose columns and rows take the size of their widest/tallest child.</summary>
public class UITable : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	protected bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
		else if (sorting == Sorting.Horizontal) list.Sort(UIGrid.SortHorizontal);
		else if (sorting == Sorting.Vertical) list.Sort(UIGrid.SortVertical);
		else if (onCustomSort != null && (sorting == Sorting.Custom || sorting == Sorting.None)) list.Sort(onCustomSort);
		else if (sorting == Sorting.Custom) Sort(list);
		return list;
	}

	protected virtual void Sort(List<Transform> list) { }

	protected virtual void Start() { Reposition(); }

	protected virtual void Update() { if (mReposition) Reposition(); }

	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int n = list.Count;
		int cols = columns > 0 ? Mathf.Min(columns, Mathf.Max(n, 1)) : Mathf.Max(n, 1);
		int rows = (n + cols - 1) / cols;
		Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
		float[] colW = new float[cols], rowH = new float[Mathf.Max(rows, 1)];
		for (int i = 0; i < n; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i], !hideInactive);
			Vector3 s = list[i].localScale;
			mins[i] = Vector3.Scale(b.min, s);
			maxs[i] = Vector3.Scale(b.max, s);
			colW[i % cols] = Mathf.Max(colW[i % cols], maxs[i].x - mins[i].x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], maxs[i].y - mins[i].y);
		}
		Vector2 ca = NGUIMath.GetPivotOffset(cellAlignment);
		for (int i = 0; i < n; i++)
		{
			int c = i % cols, r = i / cols;
			float left = padding.x;
			for (int k = 0; k < c; k++) left += colW[k] + padding.x * 2f;
			float offY = padding.y;
			for (int k = 0; k < r; k++) offY += rowH[k] + padding.y * 2f;
			float w = maxs[i].x - mins[i].x, h = maxs[i].y - mins[i].y;
			Vector3 p = list[i].localPosition;
			p.x = left + (colW[c] - w) * ca.x - mins[i].x;
			if (direction == Direction.Down) p.y = -offY - (rowH[r] - h) * (1f - ca.y) - maxs[i].y;
			else p.y = offY + (rowH[r] - h) * ca.y - mins[i].y;
			list[i].localPosition = p;
		}
		if (pivot != UIWidget.Pivot.TopLeft && n > 0)
		{
			float totalW = 0f, totalH = 0f;
			for (int k = 0; k < cols; k++) totalW += colW[k] + padding.x * 2f;
			for (int k = 0; k < rows; k++) totalH += rowH[k] + padding.y * 2f;
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			float fx = Mathf.Lerp(0f, totalW, po.x);
			float fy = direction == Direction.Down ? Mathf.Lerp(-totalH, 0f, po.y) : Mathf.Lerp(0f, totalH, po.y);
			for (int i = 0; i < n; i++)
			{
				Vector3 p = list[i].localPosition;
				p.x -= fx;
				p.y -= fy;
				list[i].localPosition = p;
			}
		}
		if (onReposition != null) onReposition();
	}
}

/// <summary>Scrolls the content of the clipped panel on the same object by moving the panel and its clip offset in opposite ways.</summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

	/// <summary>Bounds of the content widgets in the panel's local space.</summary>
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	/// <summary>Scrolls so the content's content-pivot corner lines up with the view's.</summary>
	public void ResetPosition()
	{
		Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(po.x, 1f - po.y, true);
	}

	/// <summary>x: 0 = view at the content's left, 1 = at its right; y: 0 = view at the content's top, 1 = at its bottom.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		// Any SpringPanel still running on this object keeps going, so it can pull the view away
		// again. NGUI's scroll view stops that spring before jumping.
		DragTo(x, y, true, true);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	void DragTo(float x, float y, bool moveX, bool moveY)
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 cr = p.finalClipRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		float cx = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float cy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		Vector3 move = Vector3.zero;
		if (moveX && canMoveHorizontally) move.x = cr.x - cx;
		if (moveY && canMoveVertically) move.y = cr.y - cy;
		MoveRelative(move);
	}

	bool mIgnoreBars;

	/// <summary>The scroll bars drive the view: setting a bar's value scrolls to that place.</summary>
	protected void Start() { HookBars(); }

	protected void Update() { HookBars(); }

	UIProgressBar mHookedH, mHookedV;

	void HookBars()
	{
		if (mHookedH != horizontalScrollBar && horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (mHookedV != verticalScrollBar && verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		mHookedH = horizontalScrollBar;
		mHookedV = verticalScrollBar;
	}

	void OnScrollBar()
	{
		if (mIgnoreBars) return;
		DragTo(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f,
			horizontalScrollBar != null, verticalScrollBar != null);
	}

	/// <summary>Brings the content back so it fills the view (or sits at the content pivot when smaller); true when it had to move.</summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		Vector4 cr = p.finalClipRegion;
		Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
		float dx = 0f, dy = 0f;
		float vMinX = cr.x - cr.z * 0.5f, vMaxX = cr.x + cr.z * 0.5f;
		float vMinY = cr.y - cr.w * 0.5f, vMaxY = cr.y + cr.w * 0.5f;
		if (b.size.x <= cr.z) dx = Mathf.Lerp(b.min.x, b.max.x - cr.z, po.x) - vMinX;
		else if (vMinX < b.min.x) dx = b.min.x - vMinX;
		else if (vMaxX > b.max.x) dx = b.max.x - vMaxX;
		if (b.size.y <= cr.w) dy = Mathf.Lerp(b.min.y + cr.w, b.max.y, po.y) - vMaxY;
		else if (vMaxY > b.max.y) dy = b.max.y - vMaxY;
		else if (vMinY < b.min.y) dy = b.min.y - vMinY;
		if (!horizontal || !canMoveHorizontally) dx = 0f;
		if (!vertical || !canMoveVertically) dy = 0f;
		if (Mathf.Abs(dx) < 0.001f && Mathf.Abs(dy) < 0.001f) return false;
		Vector3 move = new Vector3(-dx, -dy, 0f);
		if (instant)
		{
			MoveRelative(move);
			UpdateScrollbars(false);
		}
		else SpringPanel.Begin(p.gameObject, transform.localPosition + move, 13f);
		return true;
	}

	/// <summary>Sets each scroll bar's value (where the view is over the content) and size (view / content).</summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		UIPanel p = panel;
		if (p == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		Bounds b = bounds;
		Vector4 cr = p.finalClipRegion;
		mIgnoreBars = true;
		try
		{
			if (horizontalScrollBar != null)
				SetBar(horizontalScrollBar, (cr.x - cr.z * 0.5f) - b.min.x, b.size.x - cr.z, b.size.x > 0f ? cr.z / b.size.x : 1f);
			if (verticalScrollBar != null)
				SetBar(verticalScrollBar, b.max.y - (cr.y + cr.w * 0.5f), b.size.y - cr.w, b.size.y > 0f ? cr.w / b.size.y : 1f);
		}
		finally { mIgnoreBars = false; }
	}

	static void SetBar(UIProgressBar bar, float offset, float range, float size)
	{
		UIScrollBar sb = bar as UIScrollBar;
		if (sb != null) sb.barSize = Mathf.Clamp01(size);
		bar.value = range > 0f ? Mathf.Clamp01(offset / range) : 0f;
	}
}

/// <summary>A value 0..1 shown by the foreground widget; onChange runs when it changes (current = the bar).</summary>
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int numberOfSteps = 0;

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; ForceUpdate(); } }

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before == this.value) return;
			ForceUpdate();
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	/// <summary>A filled foreground sprite shows the value as its fill amount.</summary>
	public virtual void ForceUpdate()
	{
		// Only a filled sprite shows the value in this stub. NGUI's bar also shrinks the draw
		// region of any other foreground widget, and moves the thumb when one is set.
		UIBasicSprite s = mFG as UIBasicSprite;
		if (s != null && s.type == UIBasicSprite.Type.Filled) s.fillAmount = value;
	}
}

/// <summary>
/// The slider adds nothing here, so pressing or dragging on it never changes its value. NGUI's
/// slider follows presses and drags on its background and foreground.
/// </summary>
public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
	[SerializeField] protected float mSize = 1f;

	/// <summary>
	/// Setting barSize only stores the clamped size. NGUI's scroll bar also redraws its foreground
	/// to the new size when the size changes.
	/// </summary>
	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}

/// <summary>Moves a clipped panel smoothly to a target local position, keeping its clip offset in step.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	UIScrollView mDrag;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.mPanel = go.GetComponent<UIPanel>();
		sp.mDrag = go.GetComponent<UIScrollView>();
		sp.enabled = true;
		return sp;
	}

	protected virtual void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		// Time.deltaTime is scaled, so with a time scale of 0 the spring never moves. NGUI's
		// spring panel steps with unscaled real time.
		Vector3 after = Vector3.Lerp(before, target, NGUIMath.SpringLerp(strength, Time.deltaTime));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		t.localPosition = after;
		if (mPanel != null)
		{
			Vector3 d = after - before;
			mPanel.clipOffset = new Vector2(mPanel.clipOffset.x - d.x, mPanel.clipOffset.y - d.y);
		}
		if (mDrag != null) mDrag.UpdateScrollbars(false);
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
		if (mDrag != null && mDrag.onStoppedMoving != null) mDrag.onStoppedMoving();
	}
}

/// <summary>On click, scrolls the panel above so this object comes to the middle of the view.</summary>
public class UICenterOnClick : MonoBehaviour
{
	protected void OnClick()
	{
		Transform parent = transform.parent;
		UIPanel panel = parent != null ? parent.GetComponentInParent<UIPanel>() : null;
		if (panel == null) return;
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		Vector4 cr = panel.finalClipRegion;
		Vector3 p = panel.transform.InverseTransformPoint(transform.position);
		Vector3 offset = new Vector3(p.x - cr.x, p.y - cr.y, 0f);
		if (sv != null)
		{
			if (!sv.canMoveHorizontally) offset.x = 0f;
			if (!sv.canMoveVertically) offset.y = 0f;
		}
		SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - offset, 6f);
	}
}

/// <summary>Keeps the object at a side of the container's rectangle (or of the camera's view).</summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	protected void Update()
	{
		float fx = (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) ? 0f
			: (side == Side.TopRight || side == Side.Right || side == Side.BottomRight) ? 1f : 0.5f;
		float fy = (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) ? 0f
			: (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) ? 1f : 0.5f;
		UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
		Vector3 pos = transform.position;
		if (rect != null)
		{
			Vector3[] wc = rect.worldCorners;
			Vector3 size = wc[2] - wc[0];
			pos.x = wc[0].x + size.x * (fx + relativeOffset.x);
			pos.y = wc[0].y + size.y * (fy + relativeOffset.y);
			if (pixelOffset != Vector2.zero && transform.parent != null)
			{
				Vector3 lp = transform.parent.InverseTransformPoint(pos);
				lp.x += pixelOffset.x;
				lp.y += pixelOffset.y;
				pos = transform.parent.TransformPoint(lp);
			}
		}
		else
		{
			Camera cam = uiCamera != null ? uiCamera : Camera.main;
			if (cam == null) return;
			Rect r = cam.pixelRect;
			Vector3 sp = cam.WorldToScreenPoint(pos);
			sp.x = r.x + r.width * (fx + relativeOffset.x) + pixelOffset.x;
			sp.y = r.y + r.height * (fy + relativeOffset.y) + pixelOffset.y;
			pos = cam.ScreenToWorldPoint(sp);
		}
		transform.position = pos;
		if (runOnlyOnce) enabled = false;
	}
}

/// <summary>The top of a UI: scales itself so activeHeight virtual pixels fill the screen's height.</summary>
public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;

	public int activeHeight
	{
		get
		{
			int sw = Mathf.Max(1, Screen.width), sh = Mathf.Max(1, Screen.height);
			// ConstrainedOnMobiles is treated as Constrained on every platform here. NGUI applies
			// the Flexible rule to it outside mobile platforms.
			if (scalingStyle == Scaling.Flexible) return Mathf.Clamp(sh, minimumHeight, maximumHeight);
			int byWidth = Mathf.RoundToInt((float)manualWidth * sh / sw);
			if (fitWidth && fitHeight) return (float)sw / sh < (float)manualWidth / manualHeight ? byWidth : manualHeight;
			if (fitWidth) return byWidth;
			return manualHeight;
		}
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	protected virtual void Update()
	{
		int h = activeHeight;
		if (h <= 0) return;
		float s = 2f / h;
		transform.localScale = new Vector3(s, s, s);
	}
}

/// <summary>Fits the camera on this object into the screen rectangle between two markers seen by the source camera.</summary>
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	protected void LateUpdate()
	{
		Camera cam = GetComponent<Camera>();
		// When no source camera is set, this returns without fitting. NGUI's viewport falls back
		// to the main camera instead.
		if (cam == null || sourceCamera == null || topLeft == null || bottomRight == null) return;
		Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
		Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
		float sw = Mathf.Max(1, Screen.width), sh = Mathf.Max(1, Screen.height);
		Rect r = new Rect(tl.x / sw, br.y / sh, (br.x - tl.x) / sw, (tl.y - br.y) / sh);
		cam.rect = r;
		cam.orthographicSize = fullSize * r.height;
	}
}
