/*
 * Shows a badge with the number of new items of the listed types, hides its own object when there
 * are none, and refreshes when new items are viewed or a new level arrives.
 */
using FlirtCity;
using UnityEngine;

public class NewSignWrapper : MonoBehaviour
{
	public NewSign signPrefab;

	public UserNewItemsInfo.E_Type[] itemTypes;

	private NewSign mSignInstance;

	private void Start()
	{
		UpdateData();
		Singleton<global::User>.instance.newItemsInfo.OnNewItemsViewed += UpdateData;
		Singleton<global::User>.instance.newItemsInfo.OnReceiveNewLevel += UpdateData;
	}

	private void OnDestroy()
	{
		Singleton<global::User>.instance.newItemsInfo.OnNewItemsViewed -= UpdateData;
		Singleton<global::User>.instance.newItemsInfo.OnReceiveNewLevel -= UpdateData;
	}

	/// <summary>
	/// Sums the new-item counts over every listed type.
	/// </summary>
	protected virtual int CalculateItems()
	{
		int num = 0;
		for (int i = 0; i < itemTypes.Length; i++)
		{
			num += Singleton<global::User>.instance.newItemsInfo.GetItemsCount(itemTypes[i]);
		}
		return num;
	}

	public void UpdateData()
	{
		int num = CalculateItems();
		if (num > 0)
		{
			base.gameObject.SetActive(value: true);
			// The sign child is created once and reused by later updates.
			if (mSignInstance == null)
			{
				mSignInstance = GameObjectUtils.AddChild(base.gameObject, signPrefab, true, true);
			}
			mSignInstance.ShowData(num);
		}
		else
		{
			base.gameObject.SetActive(value: false);
		}
	}
}
