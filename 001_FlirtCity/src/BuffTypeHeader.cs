/*
 * Picks the icon sprite for the stat type and resizes it pixel-perfect; the base class runs this
 * on Awake, also in the editor.
 */
using UnityEngine;


public class BuffTypeHeader : EditorUpdatable
{
    const float COLOR_MULTIPLIER = 1.3f;

    public StatType.EMain Type;
    public UISprite Back;
    public UISprite Icon;

    protected override void editorUpdate()
    {
        Icon.spriteName = StatType.GetIcon(Type);
        Icon.MakePixelPerfect();
    }
}
