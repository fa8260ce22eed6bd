/*
 * Moves the skin colour selection marker to a chosen slot with a position tween; Open and Close
 * call OnOpenCloseFinish right after the base step.
 */
using UnityEngine;

public class SkinColorSelect : BaseItemColorSelect
{
    public TweenPosition positionTweener;

    private Vector3 mSlotPosition;

    public override void Init()
    {
        base.Init();
        positionTweener.SetOnFinished(OnSelectFinish);
    }

    public void SelectSlot(Vector3 slotPosition)
    {
        // Stored before the base selection runs, because the overridden Select moves to it.
        mSlotPosition = slotPosition;
        SelectSlot();
    }

    protected override void Close()
    {
        base.Close();
        OnOpenCloseFinish();
    }

    protected override void Select()
    {
        base.Select();
        MoveTo(mSlotPosition);
    }

    protected override void Open()
    {
        base.Open();
        OnOpenCloseFinish();
    }

    private void MoveTo(Vector3 newPosition)
    {
        // A running tween is just retargeted and carries on from where it is; an idle one restarts
        // from the current position.
        if (positionTweener.enabled)
        {
            positionTweener.to = newPosition;
        }
        else
        {
            positionTweener.SetStartToCurrentValue();
            positionTweener.to = newPosition;
            positionTweener.ResetToBeginning();
            positionTweener.PlayForward();
        }
    }
}
