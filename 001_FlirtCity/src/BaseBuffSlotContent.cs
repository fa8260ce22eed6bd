using UnityEngine;

/// <summary>
/// Content view of a buff slot: the consumable's icon and description.
/// </summary>
public class BaseBuffSlotContent : MonoBehaviour
{
	public tk2dBaseSprite icon;
	public UILabel descriptionLabel;

	public virtual void Init(Consumable data, Transform animContentParent, BuffSlot.E_State a_state)
	{
		if (icon != null)
			CollectionManager.DrawImage(icon, data.name);
		if (descriptionLabel != null)
			descriptionLabel.text = data.description;
	}
}
