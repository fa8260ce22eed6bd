/*
 * Carries what the craft window needs: the crafting device, the resource to be crafted, the
 * resource list for the craft, and the presenter for the window. isSingle returns true and
 * isUrgent returns false.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace winSystem
{
	public class CraftWindowInfo : BaseWindowInfo 
	{
		public Furniture device;
		public UserResource craftItem;
		public Furniture.ResourceInfo_t[] craftResource;

		public CraftPresenter craftPresenter;

		public CraftWindowInfo(Furniture device, UserResource craftItem, Furniture.ResourceInfo_t[] craftResource, CraftPresenter craftPresenter) 
		{
			this.device = device;
			this.craftItem = craftItem;
			this.craftResource = craftResource;

			this.craftPresenter = craftPresenter;
		}
		
		public override BaseWindow.EType windowType 
		{
			get { return BaseWindow.EType.CraftWindow; }
		}
		
		protected override bool isSingle 
		{
			get { return true; }
		}
		
		public override bool isUrgent
		{
			get { return false; }
		}
	}
}
