using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// What a house device crafts, the raws it needs and how many of each the user has; the start
	/// button starts the craft.
	/// </summary>
	public class CraftWindow : BaseWindow
	{
		public UILabel productLabel;
		public UILabel resourcesLabel;

		private CraftWindowInfo mInfo;

		public override EType windowType
		{
			get { return EType.CraftWindow; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = info as CraftWindowInfo;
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
	}
}
