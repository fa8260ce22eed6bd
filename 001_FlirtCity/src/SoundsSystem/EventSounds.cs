/*
 * Holds back an interaction sound until the City scene. ScheduleSound plays the sound at once when
 * City is current; otherwise it stores it, and a later request overwrites an earlier one. On each
 * scene load the stored sound plays if the new scene is City. Init registers with GameModel as a
 * data container and subscribes to scene loads.
 */
using UnityEngine;

namespace SoundsSystem
{
    public class EventSounds : IDataContainer
    {
        #region fields
        private bool isDirty = false;
        private E_InteractEvents mScheduledSound;
        #endregion

        #region constructor
        public EventSounds()
        {
        }
        #endregion

        #region methods
        public void Init()
        {
            Singleton<GameModel>.instance.AddDataContainer(this);
            Singleton<SceneTeleporter>.instance.OnSceneLoaded += PlaySounds; 
        }

        public void ScheduleSound(E_InteractEvents sound)
        {
            if (Singleton<SceneTeleporter>.instance.curScene.name == SceneData.E_Name.City)
            {
                SoundHelper.PlayInteractSound(sound);
            }
            else
            {
                mScheduledSound = sound;
                isDirty = true;
            }
        }

        private void PlaySounds()
        {
            if (isDirty && Singleton<SceneTeleporter>.instance.curScene.name == SceneData.E_Name.City)
            {
                SoundHelper.PlayInteractSound(mScheduledSound);
                isDirty = false;
            }
        }

        /// <summary>
        /// Drops any pending sound without playing it.
        /// </summary>
        public void Reset()
        {
            isDirty = false;
        }
        #endregion
    }
}
