/*
 * Fills a bubble with an item's name, optional description and non-zero stat bonuses, and places
 * it at a given point. Init subscribes ForceClose to the scroll view's drag start so that
 * scrolling closes the bubble, and OnDestroy unsubscribes it.
 */
using UnityEngine;

/// <summary>
/// Info bubble of an item: name, description and its stat bonuses, opened at an info button and
/// closed when the list scrolls.
/// </summary>
public class ItemDialog : MonoBehaviour
{
	/// <summary>
	/// Stat icons by stat index; stats past this array's length are not shown.
	/// </summary>
	static readonly string[] STAT_ICONS = { "liter-K_phone", "liter-I_phone", "liter-C_phone", "icon_lightning", "heart-red_phone" };

	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UIGrid paramsGrid;
	public ItemDialogParam paramPrefab;

	UIScrollView mScrollView;

	public Item item { get; private set; }

	public void Init(UIScrollView scrollView)
	{
		mScrollView = scrollView;
		if (mScrollView != null)
			mScrollView.onDragStarted += ForceClose;
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (mScrollView != null)
			mScrollView.onDragStarted -= ForceClose;
	}

	public bool IsOpen()
	{
		return gameObject.activeSelf && item != null;
	}

	public void Show(Vector3 position, Item item)
	{
		this.item = item;
		transform.position = position;
		gameObject.SetActive(true);

		nameLabel.text = item.label;
		if (descriptionLabel != null)
			descriptionLabel.text = item.description;

		if (paramsGrid == null || paramPrefab == null)
			return;

		// Removes rows left from an earlier Show before adding new ones.
		GameObjectUtils.ClearChildren(paramsGrid.gameObject);
		for (int i = 0; i < STAT_ICONS.Length && i < item.stats.Length; i++)
		{
			string stat = item.stats[i];
			// Empty or "0" stats get no row.
			if (string.IsNullOrEmpty(stat) || stat == "0")
				continue;
			ItemDialogParam param = GameObjectUtils.AddChild<ItemDialogParam>(paramsGrid.gameObject, paramPrefab, false, false);
			// Non-negative values get a plus sign, e.g. "5" shows "+5", while "-3" stays "-3".
			param.Show(STAT_ICONS[i], (stat[0] != '-' ? "+" : string.Empty) + stat, true);
		}
		paramsGrid.Reposition();
	}

	public void ForceClose()
	{
		// Clearing item makes IsOpen false even if the object is reactivated elsewhere.
		item = null;
		gameObject.SetActive(false);
	}
}
