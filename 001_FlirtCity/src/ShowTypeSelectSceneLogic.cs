/*
 * Shows the doors that lead into a show, one per show type. Door i is open when the player level
 * reaches Settings.showLevelsByType[i]. Clicking an open door with enough energy selects type
 * doorIndex + 1 and goes to the Show scene; without enough energy it opens the buy-energy window.
 * Each door's info button toggles a localized description popup. The locks belong to doors 1
 * onward and are unlocked by a Timer call 0.5 seconds after Start, which OnDestroy cancels.
 */
using ShowLogic;
using UnityEngine;

public class ShowTypeSelectSceneLogic : MonoBehaviour
{
    /// <summary>
    /// undefined is 0, so classic (1) maps to door index 0 through GetShowIndex.
    /// </summary>
    public enum EShowType
    {
        undefined,
        classic,
        vip,
        blind,
        trick,
        quiz
    }

    private const float ANIM_UNLOCK_PART_DELAY = 0.5f;

    public DoorLock[] DoorLocks;
    public TVShowDoorHolder[] doors;
    public ShowInfoWindow showInfo;
    public Camera dragCamera;

    void Start()
    {
        for (int i = 0; i < doors.Length; ++i)
        {
            bool opened = IsDoorOpened(i);
            // The settings arrays are read by door index, so they need at least doors.Length
            // entries.
            doors[i].Init(i, OnDoorClick, OnDoorInfoClick, Settings.showEnergyCost[i].ToString(), opened);
            // Door 0 has no lock; DoorLocks[i - 1] belongs to door i, so DoorLocks needs
            // doors.Length - 1 entries.
            if (i > 0)
            {
                DoorLocks[i - 1].Init(Settings.showLevelsByType[i], dragCamera, true);
            }
        }

        Singleton<Timer>.instance.AddDelayCall(UnlockDoors, ANIM_UNLOCK_PART_DELAY);
    }

    void OnDestroy()
    {
        Singleton<Timer>.instance.Remove(UnlockDoors);
    }

    void UnlockDoors()
    {
        for (int i = 0; i < DoorLocks.Length; ++i)
        {
            DoorLocks[i].Unlock();
        }
    }

    void OnDoorClick(int doorIndex)
    {
        if (IsDoorOpened(doorIndex))
        {
            if (IsEnoughEnergy(doorIndex))
            {
                SoundsSystem.SoundHelper.PlayInteractSound(SoundsSystem.E_InteractEvents.button_click);
                // doorIndex + 1 matches the EShowType values, so door 0 selects classic.
                Singleton<TVShow>.instance.SelectType(doorIndex + 1);
                Singleton<SceneTeleporter>.instance.GoByShortcut(SceneData.E_Name.Show.ToString());
            }
            else
            {
                SoundsSystem.SoundHelper.PlayInteractSound(SoundsSystem.E_InteractEvents.button_warning);
                winSystem.WinHelper.ShowBuyEnergyWindow(doorIndex + 1);
            }
        }
        else
        {
            SoundsSystem.SoundHelper.PlayInteractSound(SoundsSystem.E_InteractEvents.wrong_click);
        }
    }

    /// <summary>
    /// Door whose description was shown last, used to tell a second click on the same door from a
    /// switch to another.
    /// </summary>
    int mInfoWindowLastIndex;
    void OnDoorInfoClick(int doorIndex, Vector3 btnPosition)
    {
        // Clicking the info of the door whose popup is already open hides it; any other click
        // shows that door's text. The popup is always deactivated first.
        bool show = true;
        if (showInfo.gameObject.activeSelf)
        {
            if (doorIndex == mInfoWindowLastIndex)
            {
                show = false;
            }
        }
        showInfo.gameObject.SetActive(false);
        if (show)
        {
            // The key is built as "ET_SHOW_<n>_DESCRIPTION_" with n = doorIndex + 1, plus "M" when
            // sex is true and "F" otherwise; door 2 for that case gives "ET_SHOW_3_DESCRIPTION_M".
            showInfo.ShowMessage(
                Singleton<FCLocalization>.instance.GetStr(
                    "ET_SHOW_" + (doorIndex + 1) + "_DESCRIPTION_" +
                    (Singleton<User>.instance.playerData.sex ? "M" : "F")),
                    btnPosition);
            mInfoWindowLastIndex = doorIndex;
        }
    }

    public static bool IsDoorOpened(EShowType showType)
    {
        return IsDoorOpened(GetShowIndex(showType));
    }

    private static int GetShowIndex(EShowType showType)
    {
        // undefined gives -1, which IsDoorOpened rejects with a warning and GetDoor answers with
        // null.
        return ((int)showType) - 1;
    }

    private static bool IsDoorOpened(int index)
    {
        // Out-of-range indexes log a warning and count as closed.
        if (index < 0 || index >= Settings.showLevelsByType.Length)
        {
            string msg = string.Format("[ShowTypeSelectSceneLogic] invalid door index: {0}, settings.showLevelsByTyp.Length: {1}",
                index,
                Settings.showLevelsByType.Length);
            Debug.LogWarning(msg);
            return false;
        }

        return Singleton<User>.instance.playerData.level >= Settings.showLevelsByType[index];
    }

    private static bool IsEnoughEnergy(int index)
    {
        // Has no range check; OnDoorClick calls it only after IsDoorOpened has accepted the index.
        return Singleton<User>.instance.energy >= Settings.showEnergyCost[index];
    }

    public TVShowDoorHolder GetDoor(EShowType showType)
    {
        int showIndex = GetShowIndex(showType);
        if (showIndex < 0 || showIndex >= doors.Length)
        {
            return null;
        }

        return doors[showIndex];
    }
}
