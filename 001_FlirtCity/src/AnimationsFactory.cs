/*
 * Singleton behaviour that registers one AnimationGroup for each AnimationGroups_E value when it
 * initializes, then drives AnimationManager.Update every frame.
 */
using System;
using UnityEngine;

public class AnimationsFactory : SingletonBehaviour<AnimationsFactory> 
{
	#region Instance fields
    #endregion

	#region SingletonBehaviour

	protected override void init()
	{
		// Every enum value is passed to CreateGroup, so a new enum member needs a matching case;
		// without one it gets no group and calls for it are only logged.
		Array types = Enum.GetValues(typeof(AnimationManager.AnimationGroups_E));
        
        foreach(AnimationManager.AnimationGroups_E type in types)
        	CreateGroup(type);
	}
	#endregion

	#region Instance methods

	public static void CreateGroup(AnimationManager.AnimationGroups_E type)
	{
		// Each case builds a new group, and AddGroup replaces any group already registered under
		// that key.
		switch (type)
		{
            case AnimationManager.AnimationGroups_E.ClothSelectAnimation:
			{   
                AnimationManager.Instance.AddGroup(AnimationManager.AnimationGroups_E.ClothSelectAnimation, new ClothesSelectAnimationGroup());
                break;
            }

            case AnimationManager.AnimationGroups_E.Tk2dWorkAnimation:
			{
                AnimationManager.Instance.AddGroup(AnimationManager.AnimationGroups_E.Tk2dWorkAnimation, new tk2dAnimationGroup());
                break;
            }
		}
    }

    #endregion

    #region Unity methods

	void Update()
    {
        AnimationManager.Instance.Update();
    }

    #endregion
}
