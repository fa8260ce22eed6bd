using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// What a house device crafts, the raws it needs and how many of each the user has; the start
	/// button starts the craft, and while it runs the speed-up button finishes it for gold.
	/// </summary>
	public class CraftWindow : BaseWindow
	{
		public UILabel productLabel;
		public UILabel resourcesLabel;
		public GameObject startButton;
		public GameObject speedUpButton;

		private CraftWindowInfo mInfo;

		public override EType windowType
		{
			get { return EType.CraftWindow; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = info as CraftWindowInfo;
			bool crafting = mInfo.craftPresenter.GetState(mInfo.device.id) == CraftingObject.FurnitureState.InProgress;
			if (startButton != null)
			{
				startButton.SetActive(!crafting);
			}
			if (speedUpButton != null)
			{
				speedUpButton.SetActive(crafting);
			}
			if (productLabel != null)
			{
				productLabel.text = mInfo.craftItem.value;
			}
			if (resourcesLabel != null)
			{
				System.Text.StringBuilder text = new System.Text.StringBuilder();
				foreach (Furniture.ResourceInfo_t res in mInfo.craftResource)
				{
					int owned = res.resource != null ? Singleton<User>.instance.GetStorageItemAmmoById(res.resource.id) : 0;
					text.Append(res.resource != null ? res.resource.label : "?").Append(' ').Append(owned).Append('/').Append(res.ammo).Append('\n');
				}
				resourcesLabel.text = text.ToString();
			}
		}

		public void OnStartClick()
		{
			CraftWindowInfo info = mInfo;
			Close();
			info.craftPresenter.StartCraft(info.device);
		}

		public void OnSpeedUpClick()
		{
			CraftWindowInfo info = mInfo;
			Close();
			info.craftPresenter.SpeedUp(info.device);
		}
	}
}
