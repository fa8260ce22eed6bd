using UnityEngine;

/// <summary>
/// Lock on a show door: shows the level that opens the door while the player is below it, and
/// plays the unlock once the level is reached. A lock whose unlock was already played stays
/// away on later visits.
/// </summary>
public class DoorLock : MonoBehaviour
{
	public UILabel levelLabel;
	public GameObject lockedView;
	public UnityEngine.Animation unlockAnimation;

	int mUnlockLevel;
	bool mAnimate;

	public bool isLocked { get; private set; }

	public void Init(int unlockLevel, Camera camera, bool animate)
	{
		mUnlockLevel = unlockLevel;
		mAnimate = animate;
		isLocked = true;

		if (levelLabel != null)
			levelLabel.text = unlockLevel.ToString();

		if (PlayerPrefs.GetInt(prefsKey, 0) == 1 && Singleton<User>.instance.playerData.level >= mUnlockLevel)
		{
			isLocked = false;
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		if (lockedView != null)
			lockedView.SetActive(true);
	}

	string prefsKey
	{
		get { return "DoorLockOpened_" + mUnlockLevel; }
	}

	/// <summary>
	/// Opens the lock if the player's level reached the door's; a lock stays otherwise.
	/// </summary>
	public void Unlock()
	{
		if (!isLocked || Singleton<User>.instance.playerData.level < mUnlockLevel)
			return;

		isLocked = false;
		PlayerPrefs.SetInt(prefsKey, 1);
		PlayerPrefs.Save();
		if (lockedView != null)
			lockedView.SetActive(false);
		// With an animation the lock plays its opening; without one it goes at once.
		if (mAnimate && unlockAnimation != null)
			unlockAnimation.Play();
		else
			gameObject.SetActive(false);
	}
}
