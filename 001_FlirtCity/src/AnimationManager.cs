/*
 * Lazily created singleton holding at most one AnimationGroup for each AnimationGroups_E value.
 * Update forwards to every registered group and is driven each frame by AnimationsFactory. Play,
 * Pause, Continue and Stop look the group up by key; a group that is not registered makes the
 * dictionary indexer throw, and that exception is caught and logged with the group name instead of
 * propagating to the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationManager
{
    #region Public fields

	public GameObject flyAnimPrefab;
	public int maxObjects = 5;

	// Группы анимаций.
	// Как только из контроллера в группы добавляются новые анимации, их надо добавить и сюда.
	public enum AnimationGroups_E
	{
        ClothSelectAnimation = 0, // Группа анимаций появления вещей в фотошуте.
        Tk2dWorkAnimation = 1
	}
    #endregion
    #region Private fields

    /// <summary>
    /// Created on the first read of Instance and kept for the program's lifetime.
    /// </summary>
    private static AnimationManager _instance;
    /// <summary>
    /// Filled by AddGroup, normally once per enum value from AnimationsFactory.init.
    /// </summary>
    private Dictionary<AnimationManager.AnimationGroups_E, AnimationGroup> groups = new Dictionary<AnimationGroups_E, AnimationGroup> ();
    #endregion

    #region Instance

    private AnimationManager()
    {
    }

    public static AnimationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnimationManager ();
            }
            return _instance;
        }
    }
    #endregion

    #region Public methods

	public void Update()
	{
        foreach (var group in groups)
        {
            group.Value.Update();
        }
	}

    /// <summary>
    /// Добавление анимации в группу.
    /// </summary>
    /// <param name="animationGroup">Группа анимаций.</param>
    /// <param name="animation">Анимация.</param>
    /// <param name="callback">Коллбэк на отработку анимации.</param>
    /// <param name="alwaysPlay">Не используется.</param>
    public void PlayAnimation(AnimationManager.AnimationGroups_E animationGroup, Object animation,
                           System.Action callback = null, bool alwaysPlay = false)
    {
        try
        {
            // The callback goes to the group, which decides whether to run it; alwaysPlay is not
            // passed on.
            groups[animationGroup].PlayAnimation(animation, callback);
        }
        catch (System.Exception e)
        {
            // Only the message survives in the logged exception, with the group name added to tell
            // which lookup failed.
            Debug.LogException(new System.Exception("Exception:" + e.Message + "  animationGroup:" + animationGroup));
        }
    }

	//
	// Выполнение действия для определенной группы анимаций и если она была создана
	//
	public void PauseGroup(AnimationManager.AnimationGroups_E groupEnum)
	{
        try
        {
            groups[groupEnum].PauseAll();
        }
		catch (System.Exception e)
        {
            // The integer value is logged as well, which identifies the group even when the enum
            // member has no name.
            Debug.LogException(new System.Exception("Exception:" + e.Message + " groupEnum:" + groupEnum + " enum int value:" + (int)groupEnum));
        }
	}

    public void ContinueGroup(AnimationManager.AnimationGroups_E groupEnum)
    {
        try
        {
            groups[groupEnum].ContinueAll();
        }
        catch (System.Exception e)
        {
            Debug.LogException(new System.Exception("Exception:" + e.Message + " groupEnum:" + groupEnum + " enum int value:" + (int)groupEnum));
        }
    }

    public void StopGroup(AnimationManager.AnimationGroups_E groupEnum)
    {
        try
        {
            groups[groupEnum].StopAll();
        }
        catch (System.Exception e)
        {
            Debug.LogException(new System.Exception("Exception:" + e.Message + " groupEnum:" + groupEnum + " enum int value:" + (int)groupEnum));
        }
    }

	//
	// Регистрация компонента для автоматического менеджмента анимаций напрямую из контроллера
	//
    public void AddGroup(AnimationManager.AnimationGroups_E type, AnimationGroup animGroup)
	{
        // Registering a key twice replaces the earlier group instead of throwing, as
        // Dictionary.Add would.
        if (groups.ContainsKey(type))
        {
            groups[type] = animGroup;
            return;
        }

        groups.Add(type, animGroup);
	}

    public void RemoveGroup(AnimationManager.AnimationGroups_E type)
    {
        // Removing an unknown key is a silent no-op; later calls for that key are then caught and
        // logged.
        if (groups.ContainsKey(type))
        {
            groups.Remove(type);
        }
    }

    public struct AnimationData
    {
        public Animation animation;
        public System.Action callback;
    }

    #endregion
}
