using UnityEngine;

/// <summary>
/// The button over a craft device in a room: it shows whether the device is idle, crafting (with
/// the time left) or done, and passes taps to the craft presenter.
/// </summary>
public class CraftButtonView : MonoBehaviour
{
	public GameObject idleState;
	public GameObject progressState;
	public GameObject readyState;
	public BaseTimerView timer;

	Furniture mDevice;
	CraftPresenter mPresenter;
	UIButton mButton;

	public void Init()
	{
		mButton = GetComponent<UIButton>();
		if (mButton != null)
		{
			EventDelegate.Add(mButton.onClick, OnClick);
		}
	}

	/// <summary>
	/// The button is placed at the top centre of the device's bounds (in the button parent's
	/// space).
	/// </summary>
	public void SetData(Furniture device, Bounds deviceBounds, CraftPresenter presenter)
	{
		mDevice = device;
		mPresenter = presenter;
		transform.localPosition = new Vector3(deviceBounds.center.x, deviceBounds.max.y, transform.localPosition.z);
		UpdateView();
	}

	public CraftingObject.FurnitureState state
	{
		get
		{
			if (mDevice == null || mPresenter == null)
			{
				return CraftingObject.FurnitureState.Idle;
			}
			return mPresenter.GetState(mDevice.id);
		}
	}

	void Update()
	{
		UpdateView();
	}

	void UpdateView()
	{
		CraftingObject.FurnitureState current = state;
		SetActive(idleState, current == CraftingObject.FurnitureState.Idle);
		SetActive(progressState, current == CraftingObject.FurnitureState.InProgress);
		SetActive(readyState, current == CraftingObject.FurnitureState.Finished);

		if (timer != null && current == CraftingObject.FurnitureState.InProgress && !timer.gameObject.activeSelf)
		{
			timer.StartTimer(() => mPresenter.GetTimeLeft(mDevice.id));
		}
		else if (timer != null && current != CraftingObject.FurnitureState.InProgress)
		{
			timer.gameObject.SetActive(false);
		}
	}

	public void OnClick()
	{
		if (mDevice != null && mPresenter != null)
		{
			mPresenter.OnDeviceClick(mDevice);
		}
	}

	static void SetActive(GameObject go, bool active)
	{
		if (go != null && go.activeSelf != active)
		{
			go.SetActive(active);
		}
	}
}
