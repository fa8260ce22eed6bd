using UnityEngine;

public class TopPanelCloseButton : TopPanelComponent
{
	public UIButton button;

	private const string CLOSE_FUNCTION_NAME = "Close";
	private const string BUTTON_BEHAVIOR_TAG_NAME = "ButtonBehavier";

	public override void SetClickEnable(bool value)
	{
		base.SetClickEnable(value);
		button.isEnabled = value;
	}

	/// <summary>
	/// Осуществляет поиск объекта по тегу поведения кнопки.
	/// Если объект не найден, возвращает собственный объект.
	/// </summary>
	private GameObject GetTarget()
	{
		// Looks up the first object with the button behaviour tag, falling back to this object.
		GameObject target = GameObject.FindWithTag(BUTTON_BEHAVIOR_TAG_NAME);
		if (target == null)
		{
			target = gameObject;
		}
		
		return target;
	}

	public void OnCick()
	{
		// The close button only asks the teleporter to dismiss the current scene.
		Singleton<SceneTeleporter>.instance.TryDismissActiveScene();
	}
}
