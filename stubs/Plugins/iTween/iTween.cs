// Stand-in for the iTween animation plug-in: iTween (MoveTo, ValueTo, Stop, Hash, EaseType, CRSpline) and iTweenPath (named paths).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A tween running on the object it moves, driven by the frame loop's Update. Arguments come in a
/// Hashtable with case-insensitive keys: time or speed, delay, easetype, islocal, x/y/z/position/path (MoveTo),
/// from/to/onupdate (ValueTo), oncomplete/oncompletetarget/oncompleteparams, onstart.</summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
	}

	/// <summary>Catmull-Rom spline through pts[1]..pts[n-2]; the first and last points are control points.</summary>
	public class CRSpline
	{
		public Vector3[] pts;

		public CRSpline(params Vector3[] pts)
		{
			this.pts = new Vector3[pts.Length];
			Array.Copy(pts, this.pts, pts.Length);
		}

		public Vector3 Interp(float t)
		{
			int numSections = pts.Length - 3;
			// Fewer than four points give a fixed point here, whereas iTween's CRSpline has no
			// such guard and reads pts[cur] to pts[cur + 3] regardless.
			if (numSections < 1) return pts.Length > 1 ? pts[1] : (pts.Length == 1 ? pts[0] : Vector3.zero);
			int cur = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
			float u = t * numSections - cur;
			Vector3 a = pts[cur], b = pts[cur + 1], c = pts[cur + 2], d = pts[cur + 3];
			return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
		}
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		// An odd argument count logs and returns an empty table here, where iTween returns null.
		if (args.Length % 2 != 0) { Debug.LogError("iTween.Hash: odd number of arguments"); return h; }
		for (int i = 0; i < args.Length - 1; i += 2) h.Add(args[i], args[i + 1]);
		return h;
	}

	/// <summary>Moves the object to x/y/z (missing axes stay), to position, or along path.</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }

	/// <summary>Runs a value from `from` to `to` (float, Vector2, Vector3, Color) and sends it to onupdate each frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	/// <summary>Ends every tween on the object (no completion call).</summary>
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		if (target == null) return;
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		if (type != "value")
			foreach (iTween old in target.GetComponents<iTween>())
				if (old.mType == type) old.Dispose();
		iTween tw = target.AddComponent<iTween>();
		tw.mType = type;
		tw.mArgs = a;
		tw.mDelay = ToFloat(a["delay"], 0f);
	}

	string mType;
	Hashtable mArgs;
	float mDelay, mTime, mElapsed;
	bool mRunning, mDone;
	EaseType mEase = EaseType.easeOutExpo;
	bool mLocal;
	Vector3 mFrom, mTo;
	CRSpline mPath;
	object mValueFrom, mValueTo;

	void Dispose()
	{
		if (mDone) return;
		mDone = true;
		enabled = false;
		Destroy(this);
	}

	protected void Update()
	{
		if (mDone) return;
		// Scaled Time.deltaTime is always used, because iTween's ignoretimescale argument, which
		// switches to unscaled time, is never read here.
		float dt = Time.deltaTime;
		if (!mRunning)
		{
			mDelay -= dt;
			if (mDelay > 0f) return;
			dt = -mDelay;
			Begin();
		}
		mElapsed += dt;
		float p = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		Apply(Ease(mEase, p));
		// A finished tween always ends, since looptype is never read, while iTween repeats loop
		// and pingPong tweens instead.
		if (p >= 1f)
		{
			Dispose();
			Callback("oncomplete");
		}
	}

	void Begin()
	{
		mRunning = true;
		object ease = mArgs["easetype"] ?? mArgs["transition"];
		if (ease is EaseType) mEase = (EaseType)ease;
		else if (ease is string)
		{
			try { mEase = (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true); } catch (ArgumentException) { }
		}
		mLocal = mArgs["islocal"] is bool && (bool)mArgs["islocal"];
		float distance = 0f;
		if (mType == "move")
		{
			Vector3 cur = mLocal ? transform.localPosition : transform.position;
			mFrom = cur;
			mTo = cur;
			if (mArgs["path"] != null)
			{
				Vector3[] path = ToPath(mArgs["path"]);
				mPath = MakeSpline(path, cur);
				for (int i = 1; i < mPath.pts.Length - 2; i++) distance += Vector3.Distance(mPath.pts[i], mPath.pts[i + 1]);
			}
			else
			{
				object pos = mArgs["position"];
				if (pos is Transform) mTo = mLocal ? ((Transform)pos).localPosition : ((Transform)pos).position;
				else if (pos is Vector3) mTo = (Vector3)pos;
				if (mArgs.ContainsKey("x")) mTo.x = ToFloat(mArgs["x"], cur.x);
				if (mArgs.ContainsKey("y")) mTo.y = ToFloat(mArgs["y"], cur.y);
				if (mArgs.ContainsKey("z")) mTo.z = ToFloat(mArgs["z"], cur.z);
				distance = Vector3.Distance(mFrom, mTo);
			}
		}
		else
		{
			mValueFrom = mArgs["from"];
			mValueTo = mArgs["to"];
			if (mValueFrom is Vector3 && mValueTo is Vector3) distance = Vector3.Distance((Vector3)mValueFrom, (Vector3)mValueTo);
			else if (mValueFrom is Vector2 && mValueTo is Vector2) distance = Vector2.Distance((Vector2)mValueFrom, (Vector2)mValueTo);
			else if (!(mValueFrom is Color)) distance = Mathf.Abs(ToFloat(mValueTo, 0f) - ToFloat(mValueFrom, 0f));
		}
		if (mArgs.ContainsKey("speed")) { float speed = ToFloat(mArgs["speed"], 0f); mTime = speed > 0f ? distance / speed : 0f; }
		else mTime = ToFloat(mArgs["time"], 1f);
		Callback("onstart");
	}

	void Apply(float t)
	{
		if (mType == "move")
		{
			Vector3 p = mPath != null ? mPath.Interp(t) : Vector3.LerpUnclamped(mFrom, mTo, t);
			if (mLocal) transform.localPosition = p; else transform.position = p;
			// MoveTo returns here without sending onupdate, while iTween sends onupdate every
			// frame for all tween types.
			return;
		}
		object v;
		if (mValueFrom is Vector3) v = Vector3.LerpUnclamped((Vector3)mValueFrom, (Vector3)mValueTo, t);
		else if (mValueFrom is Vector2) v = (Vector2)mValueFrom + ((Vector2)mValueTo - (Vector2)mValueFrom) * t;
		else if (mValueFrom is Color) v = (Color)mValueFrom + ((Color)mValueTo - (Color)mValueFrom) * t;
		else { float f = ToFloat(mValueFrom, 0f); v = f + (ToFloat(mValueTo, 0f) - f) * t; }
		// With no onupdate the value is worked out and then dropped without a word, whereas
		// iTween's ValueTo logs an error and starts no tween when onupdate, from or to is missing.
		string method = mArgs["onupdate"] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = mArgs["onupdatetarget"] as GameObject ?? gameObject;
		receiver.SendMessage(method, v, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Sends the named method to its target (default: the tweened object) with its params.</summary>
	void Callback(string key)
	{
		string method = mArgs[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = mArgs[key + "target"] as GameObject ?? gameObject;
		if (receiver == null) return;
		object prm = mArgs[key + "params"];
		if (prm == null) receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(method, prm, SendMessageOptions.DontRequireReceiver);
	}

	static Vector3[] ToPath(object o)
	{
		Vector3[] v = o as Vector3[];
		if (v != null) return v;
		Transform[] ts = o as Transform[];
		if (ts == null) return new Vector3[0];
		v = new Vector3[ts.Length];
		for (int i = 0; i < ts.Length; i++) v[i] = ts[i].position;
		return v;
	}

	/// <summary>Starts at the current position, then through the path; the two ends get mirrored control points.</summary>
	static CRSpline MakeSpline(Vector3[] path, Vector3 start)
	{
		// The current position always starts the path here, because movetopath is never read,
		// while iTween adds that leg only while movetopath is true or unset.
		List<Vector3> pts = new List<Vector3>();
		pts.Add(start);
		for (int i = 0; i < path.Length; i++) if (i > 0 || path[i] != start) pts.Add(path[i]);
		if (pts.Count == 1) pts.Add(start);
		Vector3[] s = new Vector3[pts.Count + 2];
		for (int i = 0; i < pts.Count; i++) s[i + 1] = pts[i];
		s[0] = s[1] + (s[1] - s[2]);
		s[s.Length - 1] = s[s.Length - 2] + (s[s.Length - 2] - s[s.Length - 3]);
		return new CRSpline(s);
	}

	static float ToFloat(object o, float def)
	{
		if (o == null) return def;
		if (o is float) return (float)o;
		if (o is double) return (float)(double)o;
		if (o is int) return (int)o;
		try { return Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture); } catch (Exception) { return def; }
	}

	/// <summary>Share of the way covered at progress t (0..1) for each easing.</summary>
	static float Ease(EaseType e, float t)
	{
		const float bk = 1.70158f;
		switch (e)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutQuart: return t < 0.5f ? 8f * Mathf.Pow(t, 4f) : 1f - Mathf.Pow(2f - 2f * t, 4f) / 2f;
			case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
			case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
			case EaseType.easeInOutQuint: return t < 0.5f ? 16f * Mathf.Pow(t, 5f) : 1f - Mathf.Pow(2f - 2f * t, 5f) / 2f;
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : 1f - Mathf.Pow(2f, -20f * t + 10f) / 2f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeInOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(2f - 2f * t, 2f)) + 1f) / 2f;
			case EaseType.easeInBounce: return 1f - Bounce(1f - t);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
			case EaseType.easeInBack: return t * t * ((bk + 1f) * t - bk);
			case EaseType.easeOutBack: { float u = t - 1f; return 1f + u * u * ((bk + 1f) * u + bk); }
			case EaseType.easeInOutBack: { float c = bk * 1.525f; return t < 0.5f ? (4f * t * t * ((c + 1f) * 2f * t - c)) / 2f : (Mathf.Pow(2f * t - 2f, 2f) * ((c + 1f) * (2f * t - 2f) + c) + 2f) / 2f; }
			case EaseType.easeInElastic: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * (2f * Mathf.PI / 3f));
			case EaseType.easeOutElastic: return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case EaseType.easeInOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI / 4.5f))) / 2f
					: Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI / 4.5f)) / 2f + 1f;
			// This spring is one minus a decaying cosine, not iTween's own spring formula, so
			// values between the ends differ.
			case EaseType.spring: return 1f - Mathf.Cos(t * Mathf.PI * 4.5f) * Mathf.Pow(1f - t, 2.2f);
			default: return t;
		}
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}

/// <summary>A named path of points, found with GetPath(name) (case-insensitive) while the object is enabled.</summary>
public class iTweenPath : MonoBehaviour
{
	public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	protected void OnEnable() { if (!string.IsNullOrEmpty(pathName)) paths[pathName.ToLowerInvariant()] = this; }

	protected void OnDisable()
	{
		iTweenPath p;
		if (!string.IsNullOrEmpty(pathName) && paths.TryGetValue(pathName.ToLowerInvariant(), out p) && p == this) paths.Remove(pathName.ToLowerInvariant());
	}

	/// <summary>The path's points, or null (with a log line) when no enabled path has that name.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath p;
		if (requestedName != null && paths.TryGetValue(requestedName.ToLowerInvariant(), out p) && p != null) return p.nodes.ToArray();
		Debug.Log("iTweenPath: no path named " + requestedName);
		return null;
	}
}
