using UnityEngine;
using HintSystem;

public class TopPanelHintController : MonoBehaviour
{
	public AnimatedHint hintPrefab;

	private GameObject mCurrentComponent;
	private string mCurrentTextToShow;
	
	private AnimatedHint mHintInstance;

	/// <summary>
	/// Отображает подсказку под объектом.
	/// Прячет подсказку от одного объекта, если нужно отобразить подсказку от другого
	/// </summary>
	/// <param name="component">Объект для которого будет отображена подсказка</param>
	/// <param name="textToShow">Текст подсказки</param>
	public void ShowHint(GameObject component, string textToShow)
	{
		// With no hint shown, the new one appears at once. The same component asking again is
		// ignored.
		if (mHintInstance == null)
		{
			mCurrentComponent = component;
			ShowHint(textToShow);
		}
		else if(component != mCurrentComponent)
		{
			mCurrentComponent = component;
			mCurrentTextToShow = textToShow;
			// подписываемся на событие окончания скрытия
			mHintInstance.OnHideEnd -= ClearHint;
			// The old hint's cleanup is swapped so the new hint is shown only after the old one
			// has finished hiding.
			mHintInstance.OnHideEnd += EarlyClearHint;
			// скрываем подсказку от текущего объекта
			mHintInstance.Hide();
		}
	}

	/// <summary>
	/// Этот метод срабатыает при скрытии подсказки после смены объекта
	/// Очищает подсказку и отображает новую
	/// </summary>
	void EarlyClearHint()
	{
		// очищаем подсказку
		ClearHint();
		// отображаем новую подсказку под новым объектом
		ShowHint(mCurrentTextToShow);
	}

	/// <summary>
	/// Очищает подсказку
	/// </summary>
	private void ClearHint()
	{
		Destroy(mHintInstance.gameObject);
		mHintInstance = null;
	}

	/// <summary>
	/// Отображает подсказку
	/// </summary>
	/// <param name="textToShow">Текст подсказки</param>
	private void ShowHint(string textToShow)
	{
		// The hint is a child of the current component and clears itself once hidden; 2f is passed
		// along with the text.
		mHintInstance = GameObjectUtils.AddChild<AnimatedHint>(mCurrentComponent, hintPrefab);
		mHintInstance.OnHideEnd += ClearHint;
		mHintInstance.Show(new StringHintInfo(textToShow, 2f));
	}
}
