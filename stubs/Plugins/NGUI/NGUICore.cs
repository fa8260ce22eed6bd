// Stand-in for the NGUI UI library's helpers: EventDelegate, BetterList<T>, NGUITools, NGUIMath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A callback kept in a list (button clicks, value changes, tween ends).</summary>
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }

	public bool isValid { get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		// Only a method with no parameters is found here, by reflection up the base types; NGUI's
		// EventDelegate can also pass parameters to the method it calls.
		MethodInfo mi = null;
		for (Type t = target.GetType(); t != null && mi == null; t = t.BaseType)
			mi = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		if (mi == null) return false;
		mi.Invoke(target, null);
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback) return mCallback != null && mCallback.Equals(obj);
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (mCallback != null || d.mCallback != null) return mCallback != null && mCallback.Equals(d.mCallback);
		return target == d.target && methodName == d.methodName;
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (methodName ?? "").GetHashCode(); }

	/// <summary>Runs every delegate of the list; one-shot ones are removed first. The list may change while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null || list.Count == 0) return;
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; i++)
		{
			EventDelegate d = copy[i];
			if (d == null) continue;
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++) if (list[i] != null && list[i].isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate d = new EventDelegate(callback);
		list.Clear();
		list.Add(d);
		return d;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].Equals(callback)) return list[i];
		EventDelegate d = new EventDelegate(callback);
		d.oneShot = oneShot;
		list.Add(d);
		return d;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		for (int i = 0; i < list.Count; i++) if (ev.Equals(list[i])) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}
}

/// <summary>A growable array that exposes its buffer (used for vertex lists).</summary>
public class BetterList<T> : IEnumerable<T>
{
	/// <summary>
	/// This stub gives only Add and enumeration, while NGUI's BetterList also has an indexer,
	/// Clear, Remove, ToArray and more.
	/// </summary>
	public T[] buffer;
	public int size;

	public void Add(T item)
	{
		if (buffer == null) buffer = new T[32];
		else if (size == buffer.Length) Array.Resize(ref buffer, buffer.Length * 2);
		buffer[size++] = item;
	}

	public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent with a reset local transform.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null) Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	/// <summary>Premultiplies the colour by its alpha.</summary>
	public static Color ApplyPMA(Color c)
	{
		if (c.a != 1f) { c.r *= c.a; c.g *= c.a; c.b *= c.a; }
		return c;
	}
}

public static class NGUIMath
{
	/// <summary>Turns a rectangle in pixels into texture coordinates (0..1, y up).</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		Rect r = rect;
		if (width != 0f && height != 0f)
		{
			r.xMin = rect.xMin / width;
			r.xMax = rect.xMax / width;
			r.yMin = 1f - rect.yMax / height;
			r.yMax = 1f - rect.yMin / height;
		}
		return r;
	}

	/// <summary>Fraction of the size between the left/bottom edge and the pivot.</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>Bounds of the widgets under content, in relativeTo's local space (zero bounds when there are none).</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(considerInactive);
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		for (int i = 0; i < widgets.Length; i++)
		{
			if (!considerInactive && !widgets[i].enabled) continue;
			Vector3[] wc = widgets[i].worldCorners;
			for (int j = 0; j < 4; j++)
			{
				Vector3 p = relativeTo.InverseTransformPoint(wc[j]);
				if (!any) { min = p; max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		if (any) b.SetMinMax(min, max);
		return b;
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }

	/// <summary>Frame-rate independent share of the remaining distance covered this frame.</summary>
	public static float SpringLerp(float strength, float deltaTime)
	{
		// Here the share is the closed form 1 - e^(-strength·deltaTime) with no cap on deltaTime,
		// while NGUI lerps once per millisecond of deltaTime, capped at one second. The two give
		// close values, e.g. strength 8 and deltaTime 0.1 give about 0.551 here and about 0.552 in
		// NGUI.
		return 1f - Mathf.Exp(-strength * deltaTime);
	}
}
