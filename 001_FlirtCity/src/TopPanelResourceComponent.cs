using UnityEngine;

/// <summary>
/// Top panel part that shows user resources. Its views are registered with the change animation
/// manager while it lives and follow every change of the user's resources.
/// </summary>
public abstract class TopPanelResourceComponent : TopPanelComponent
{
	protected TopPanelResourceView[] mViews;

	protected abstract TopPanelResourceView[] CreateViews();

	protected virtual void Init()
	{
	}

	protected virtual void Clear()
	{
	}

	protected void Start()
	{
		mViews = CreateViews();
		var manager = ResourceSingletonBehaviour<TopPanelChangeAnimManager>.instance;
		foreach (var view in mViews)
		{
			if (manager != null)
			{
				manager.RegisterResourceView(view);
			}
			view.Refresh(false);
		}
		Singleton<User>.instance.OnResourcesChange += RefreshViews;
		Init();
	}

	protected void OnDestroy()
	{
		if (mViews == null)
		{
			return;
		}
		Singleton<User>.instance.OnResourcesChange -= RefreshViews;
		// A manager already gone (scene teardown) is not made again just to unregister.
		if (ResourceSingletonBehaviour<TopPanelChangeAnimManager>.exists)
		{
			foreach (var view in mViews)
			{
				ResourceSingletonBehaviour<TopPanelChangeAnimManager>.instance.UnregisterResourceView(view);
			}
		}
		Clear();
	}

	public void RefreshViews()
	{
		foreach (var view in mViews)
		{
			view.Refresh(false);
		}
	}

	public override void SetClickEnable(bool value)
	{
		var collider = GetComponent<Collider>();
		if (collider != null)
		{
			collider.enabled = value;
		}
	}
}
