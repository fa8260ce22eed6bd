/// <summary>
/// Buys or uses a consumable for a buff slot; each call returns a bool.
/// </summary>
public interface IBuffAction {
	bool BuyItem(Consumable item, BuffSlot buffSlot);
	bool UseItem(Consumable item, BuffSlot buffSlot);
}
