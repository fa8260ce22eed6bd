/*
 * Adapts ClothSelectAnimation to AnimationGroup: PlayAnimation casts the object to
 * ClothSelectAnimation and calls Play, ignoring the callback, and the pause, continue, update and
 * stop hooks do nothing.
 */
using UnityEngine;

public class ClothesSelectAnimationGroup: AnimationGroup 
{
    #region Constructor
    public ClothesSelectAnimationGroup() {}

    #endregion

    #region AnimationGroup methods

    public override void PlayAnimation(Object animationObj, System.Action callback)
    {
        var anim = (ClothSelectAnimation)animationObj;
        anim.Play();
    }

	#region Not used methods

    public override void PauseAll(){}

    public override void ContinueAll() {}

    public override void Update() {}

    public override void StopAll()
    {
    }
    #endregion
    #endregion
}
