using Slots;
using System.Collections.Generic;

/// <summary>
/// Контейнер для отображения вещей в гриде с несколькими секциями.
/// Меняет сообщения режима продажи в зависимости от активной вкладки магазина.
/// </summary>
public class WardrobeSlotsContainer : OneGridSlotsContainer {

	public UnityEngine.GameObject separator;
	public UITable table;
	public UILabel modeLabel;

	/// <summary>
	/// Running total of slots added since the last Reset; the separator is shown only when it is
	/// above zero.
	/// </summary>
	private int mSlotsCount = 0;

	/// <summary>
	/// True shows the sell-mode caption, false the cloakroom caption.
	/// </summary>
	public void SetIsSellMode(bool value) {

		modeLabel.text = FCLocalization.instance.GetStr(value ? "ET_SELL_MODE" : "ET_CLOAKROOM");
	}

	public override void Init() {

		base.Init();
		// The container always starts in cloakroom mode.
		SetIsSellMode(false);
	}

	public override IList<BaseNGUISlot> AddSlots(BaseNGUISlot prefab, IList<BaseSlotData> data) {
		
		// Counted before the base call, so the total includes every item passed in, even if the
		// base adds fewer slots.
		mSlotsCount += data.Count;
		return base.AddSlots(prefab, data);
	}

	public override void Reposition() {

		// The separator is updated before the table and base reposition so the layout already
		// knows whether it is active.
		separator.SetActive(mSlotsCount > 0);
		table.Reposition();
		base.Reposition();
	}

	public override void Reset() {
		
		// Cleared before the base reset so the next Reposition hides the separator until new slots
		// arrive.
		mSlotsCount = 0;
		base.Reset();
	}
}
