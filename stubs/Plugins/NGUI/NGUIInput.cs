// Stand-in for the NGUI UI library's input side: UICamera (event hooks, current touch), UIButtonColor, UIButton, UIButtonScale, UIToggle, UIInput.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Sends UI events (OnClick, OnPress, OnDrag, OnSelect...) to objects and to the global hooks.
/// With no device here, Notify is how events get in.</summary>
public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	/// <summary>One pointer's state.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject pressed;
		public GameObject dragged;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static List<UICamera> list = new List<UICamera>();

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	/// <summary>Where the last press met its object (here: the object's position).</summary>
	public static RaycastHit lastHit;

	public static VoidDelegate onClick;
	public static BoolDelegate onPress;
	public static BoolDelegate onSelect;
	public static VectorDelegate onDrag;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	protected void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected void OnDisable() { list.Remove(this); }

	/// <summary>The enabled UI camera on that layer.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		for (int i = 0; i < list.Count; i++)
		{
			UICamera c = list[i];
			if (c == null || !c.enabled) continue;
			if (c.gameObject.layer == layer) return c;
		}
		return null;
	}

	/// <summary>Sends a UI event: the global hook first, then the method of that name on the object.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null) return;
		bool ownTouch = currentTouch == null, ownCamera = currentCamera == null;
		if (ownTouch) currentTouch = new MouseOrTouch { pressed = go };
		if (funcName == "OnPress" && obj is bool && (bool)obj) lastHit.point = go.transform.position;
		if (ownCamera)
		{
			UICamera uc = FindCameraForLayer(go.layer);
			currentCamera = uc != null ? uc.cachedCamera : Camera.main;
		}
		try
		{
			if (funcName == "OnClick" && onClick != null) onClick(go);
			else if (funcName == "OnPress" && onPress != null && obj is bool) onPress(go, (bool)obj);
			else if (funcName == "OnSelect" && onSelect != null && obj is bool) onSelect(go, (bool)obj);
			else if (funcName == "OnDrag" && onDrag != null && obj is Vector2) onDrag(go, (Vector2)obj);
			if (funcName == "OnDrag" && obj is Vector2) currentTouch.dragged = go;
			if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			if (ownTouch) currentTouch = null;
			if (ownCamera) currentCamera = null;
		}
	}
}

/// <summary>Tints the target widget by state: normal (defaultColor), hover, pressed, disabled.</summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected Color mDefaultColor;
	protected bool mInitDone;
	protected State mState = State.Normal;

	/// <summary>Colour in the normal state (read from the target widget at first use).</summary>
	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set
		{
			Init();
			mDefaultColor = value;
			if (mState == State.Normal) ApplyColor(value);
		}
	}

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected UIWidget targetWidget
	{
		get { GameObject go = tweenTarget != null ? tweenTarget : gameObject; return go.GetComponent<UIWidget>(); }
	}

	protected void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = targetWidget;
		mDefaultColor = w != null ? w.color : Color.white;
	}

	public virtual void SetState(State state, bool instant)
	{
		Init();
		mState = state;
		Color c = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
		ApplyColor(c);
	}

	void ApplyColor(Color c)
	{
		UIWidget w = targetWidget;
		if (w != null) w.color = c;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnHover(bool isOver)
	{
		if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
	}
}

/// <summary>A clickable button: runs onClick on OnClick while enabled; shows normalSprite etc. on its target sprite.</summary>
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	[SerializeField] string mNormalSprite;

	/// <summary>Disabling turns off the collider (or the component when there is none) and shows the disabled state.</summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		string sp = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : mNormalSprite;
		SetSprite(string.IsNullOrEmpty(sp) ? mNormalSprite : sp);
	}

	void SetSprite(string sp)
	{
		if (string.IsNullOrEmpty(sp)) return;
		UISprite s = targetWidget as UISprite;
		if (s != null) s.spriteName = sp;
	}

	protected virtual void OnClick()
	{
		if (!isEnabled) return;
		UIButton before = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = before; }
	}
}

/// <summary>Scales the target up while hovered or pressed.</summary>
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted;

	protected void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	protected void OnPress(bool isPressed)
	{
		Start();
		if (enabled && tweenTarget != null) TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale);
	}

	protected void OnHover(bool isOver)
	{
		Start();
		if (enabled && tweenTarget != null) TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale);
	}
}

/// <summary>A checkbox or, with a group number, a radio button; onChange runs when value changes (current = the toggle).</summary>
public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) { mStarted = true; mIsActive = startsActive; }
			Set(value);
		}
	}

	protected void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected void OnDisable() { list.Remove(this); }

	/// <summary>Takes startsActive as the first state, without running onChange.</summary>
	protected void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = startsActive;
		if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f;
	}

	protected void OnClick()
	{
		if (enabled) value = !value;
	}

	/// <summary>Turns it on or off; turning one of a group on turns the others off; a group's only active one stays on unless optionCanBeNone.</summary>
	public void Set(bool state)
	{
		if (!mStarted) { mStarted = true; mIsActive = startsActive; }
		if (mIsActive == state) return;
		if (group != 0)
		{
			UIToggle[] all = list.ToArray();
			bool other = false;
			for (int i = 0; i < all.Length; i++)
			{
				if (all[i] == this || all[i].group != group || !all[i].mIsActive) continue;
				other = true;
				if (state) all[i].Apply(false);
			}
			if (!state && !other && !optionCanBeNone) return;
		}
		Apply(state);
	}

	void Apply(bool state)
	{
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle before = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = before; }
	}
}

/// <summary>A text field: value shows on the label (defaultText when empty); onChange on each change, onSubmit on Submit.</summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] protected string mValue;
	protected string mDefaultText = "";

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue ?? ""; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (v == (mValue ?? "")) return;
			mValue = v;
			UpdateLabel();
			UIInput before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}

	public bool isSelected { get { return selection == this; } set { if (value) selection = this; else if (selection == this) selection = null; } }

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	public void RemoveFocus() { isSelected = false; }

	public void Submit()
	{
		if (!EventDelegate.IsValid(onSubmit)) return;
		UIInput before = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = before; }
	}

	protected void OnSelect(bool selected) { isSelected = selected; }
}
