using System;
using UnityEngine;

/// <summary>
/// Button of one of a player's three wishes (beauty, intelligence, style; indices count from 1).
/// The flag marks the wish the player has chosen.
/// </summary>
public abstract class WishButton : MonoBehaviour
{
	private static readonly UserResource.EType[] WISH_TYPES =
	{
		UserResource.EType.Beauty,
		UserResource.EType.Intelligence,
		UserResource.EType.Style
	};

	public UISprite icon;
	public GameObject wantFlag;

	public Action<int> onButtonClick;

	protected int wishIndex;
	protected bool mIsWanted;

	public virtual void ShowData(int wishIndex, bool isWanted)
	{
		this.wishIndex = wishIndex;
		if (wishIndex >= 1 && wishIndex <= WISH_TYPES.Length)
		{
			icon.spriteName = UserResource.GetResourceIcon(WISH_TYPES[wishIndex - 1]);
		}
		UpdateData(isWanted);
	}

	public virtual void UpdateData(bool isWanted)
	{
		mIsWanted = isWanted;
		wantFlag.SetActive(isWanted);
	}

	protected virtual void OnClick()
	{
		SaveCalls.Call(onButtonClick, wishIndex);
	}
}
