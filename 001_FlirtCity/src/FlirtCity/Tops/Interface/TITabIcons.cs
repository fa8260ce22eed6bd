using System.Collections.Generic;
using UnityEngine;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	/// <summary>
	/// The tabs of the tops scene, one per top, top to bottom in the tops' order.
	/// </summary>
	public class TITabIcons : MonoBehaviour
	{
		public TITabIcon iconPrefab;
		public float iconStep = 100f;

		public void UpdateIcons(IList<TLCategoryPair> categories, TIBaseCategoryPresenter presenter)
		{
			GameObjectUtils.ClearChildren(gameObject);
			for (int i = 0; i < categories.Count; i++)
			{
				TITabIcon icon = GameObjectUtils.AddChild<TITabIcon>(gameObject, iconPrefab, true, false);
				icon.name = categories[i].panelIconName;
				icon.SetIcon(categories[i].panelIconName);
				icon.transform.localPosition = new Vector3(0f, -i * iconStep, 0f);
			}
		}

		/// <summary>
		/// The index (top to bottom) of the tab with that icon name, or -1.
		/// </summary>
		public int GetTabIndex(string iconName)
		{
			List<Transform> icons = new List<Transform>();
			foreach (Transform child in transform)
			{
				icons.Add(child);
			}
			icons.Sort(UIGrid.SortVertical);

			for (int i = 0; i < icons.Count; i++)
			{
				TITabIcon icon = icons[i].GetComponent<TITabIcon>();
				if (icon != null && icon.iconName == iconName)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
