/// <summary>
/// A BuffSlot whose use effect is empty, so using an item here plays no FX.
/// </summary>
public class CheatBuffSlot : BuffSlot
{
    protected override void PlayUseFX() {}
}
