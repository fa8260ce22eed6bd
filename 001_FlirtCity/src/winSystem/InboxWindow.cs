using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The inbox: a slot (the prefab's "Label" child shows the text) for each message the user's
	/// events brought.
	/// </summary>
	public class InboxWindow : BaseWindow
	{
		public UIGrid slotsContainer;
		public GameObject slotPrefab;

		public override EType windowType { get { return EType.Inbox; } }

		protected override void onShow(BaseWindowInfo info)
		{
			Inbox inbox = Singleton<Inbox>.instance;
			GameObjectUtils.ClearChildren(slotsContainer.gameObject);
			for (int i = 0; i < inbox.GetItemsCount(); i++)
			{
				GameObject slot = NGUITools.AddChild(slotsContainer.gameObject, slotPrefab);
				Settings.FindChildInObject(slot, "Label").GetComponent<UILabel>().text = inbox.GetItem(i).text;
			}
			slotsContainer.Reposition();
		}
	}
}
