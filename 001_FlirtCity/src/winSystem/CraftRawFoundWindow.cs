/*
 * Shows the icon of a found raw item. When the player collects it, the window gives the icon
 * holder to DIAnimationManager and then closes. The info object carries the item and reports
 * isSingle as false.
 */
using DropItems;
using UnityEngine;
using UnityEngine.Assertions;

namespace winSystem
{
	public class CraftRawFoundWindow : BaseWindow 
	{
		public GameObject iconPrefab;
		public GameObject iconHolder;

		private CraftRawFoundWindowInfo winInfo;

		/// <summary>
		/// The same value on all three axes scales the icon evenly.
		/// </summary>
		private const float mIconScale = 420f;

		public class CraftRawFoundWindowInfo : BaseWindowInfo 
		{
			public Item item;
			
			public CraftRawFoundWindowInfo(Item item) 
			{
				this.item = item;
			}
			
			public override EType windowType 
			{
				get { return EType.CraftRawFound; }
			}
			
			protected override bool isSingle 
			{
				get { return false; }
			}
			
			public override bool isUrgent
			{
				get { return false; }
			}
		}

		public override EType windowType {
			get {
				return EType.CraftRawFound;
			}
		}

		#region Events

		protected override void onShow (BaseWindowInfo info)
		{
            // The holder is reset to the origin on every show, wherever it was left before.
            TransformUtils.SetPos2D(iconHolder.transform, 0f, 0f);

			winInfo = info as CraftRawFoundWindowInfo;

			ItemView.ShowItemIcon(winInfo.item, iconHolder, iconPrefab, new Vector3(mIconScale, mIconScale, mIconScale));
		}

		public void OnCollectClick()
		{
            DIAnimationManager.instance.AddAnimation(iconHolder.transform, false, null);
			Close();
		}

		#endregion
	}
}
