using UnityEngine;

/// <summary>
/// One craft of a house device, from a "Craft" server event: the device (furniture) id, its state
/// and the moment it finishes.
/// </summary>
public class CraftingObject
{
	public enum FurnitureState
	{
		Idle,
		InProgress,
		Finished
	}

	public int furnitureId;
	public UserResource product;
	FurnitureState mState;
	float mFinishRealTime;

	public CraftingObject(int furnitureId, UserResource product, bool complete, int endIn)
	{
		this.furnitureId = furnitureId;
		this.product = product;
		mState = complete ? FurnitureState.Finished : FurnitureState.InProgress;
		mFinishRealTime = Time.realtimeSinceStartup + endIn;
	}

	/// <summary>
	/// A craft in progress counts as finished once its time is up, before the server says so.
	/// </summary>
	public FurnitureState state
	{
		get
		{
			if (mState == FurnitureState.InProgress && timeLeft <= 0f)
			{
				return FurnitureState.Finished;
			}
			return mState;
		}
	}

	public float timeLeft
	{
		get
		{
			if (mState != FurnitureState.InProgress)
			{
				return 0f;
			}
			return Mathf.Max(0f, mFinishRealTime - Time.realtimeSinceStartup);
		}
	}

	/// <summary>
	/// The product's shown name (its label), or the device's when the product is not an item.
	/// </summary>
	public string name
	{
		get
		{
			int id;
			if (product.type == UserResource.EType.Item && int.TryParse(product.value, out id))
			{
				Item item = Shop.Instance.GetItemById(id);
				if (item != null)
				{
					return item.label;
				}
			}
			Item device = Shop.Instance.GetItemById(furnitureId);
			return device != null ? device.label : string.Empty;
		}
	}
}
