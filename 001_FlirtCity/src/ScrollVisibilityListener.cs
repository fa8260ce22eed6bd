using System;
using UnityEngine;

/// <summary>
/// Watches whether the widget on this object lies inside its scroll panel's clip area and says
/// when that changes.
/// </summary>
public class ScrollVisibilityListener : MonoBehaviour
{
	public event Action<ScrollVisibilityListener> OnBecomeVisible;
	public event Action<ScrollVisibilityListener> OnBecomeInvisible;

	public bool isVisible { get; private set; }

	private UIWidget mWidget;
	private UIPanel mPanel;

	/// <summary>
	/// Reads the visibility now, without raising the events.
	/// </summary>
	public void ForceUpdate()
	{
		isVisible = CheckVisible();
	}

	void Start()
	{
		ForceUpdate();
	}

	void LateUpdate()
	{
		bool visible = CheckVisible();
		if (visible == isVisible)
		{
			return;
		}
		isVisible = visible;
		SaveCalls.Call(visible ? OnBecomeVisible : OnBecomeInvisible, this);
	}

	bool CheckVisible()
	{
		if (mWidget == null)
		{
			mWidget = GetComponent<UIWidget>();
		}
		if (mPanel == null)
		{
			mPanel = UIPanel.Find(transform, false);
		}
		// Without a widget or a panel there is no clipping to leave.
		if (mWidget == null || mPanel == null)
		{
			return gameObject.activeInHierarchy;
		}
		return gameObject.activeInHierarchy && mPanel.IsVisible(mWidget);
	}
}
