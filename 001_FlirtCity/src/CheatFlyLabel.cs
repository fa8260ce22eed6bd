/*
 * Sets the label's depth and keeps the back widget exactly one depth below it.
 */
using UnityEngine;

public class CheatFlyLabel : FlyLabel
{
    public UIWidget back;

    public void SetDepth(int value)
    {
        label.depth = value;
        back.depth = value - 1;
    }
}
