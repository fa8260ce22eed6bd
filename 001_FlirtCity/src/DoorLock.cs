using UnityEngine;

/// <summary>
/// Lock on a show door: shows the level that opens the door while the player is below it, and
/// plays the unlock once the level is reached.
/// </summary>
public class DoorLock : MonoBehaviour
{
	public UILabel levelLabel;
	public GameObject lockedView;
	public UnityEngine.Animation unlockAnimation;

	int mUnlockLevel;
	Camera mCamera;
	bool mAnimate;

	public bool isLocked { get; private set; }

	public void Init(int unlockLevel, Camera camera, bool animate)
	{
		mUnlockLevel = unlockLevel;
		mCamera = camera;
		mAnimate = animate;
		isLocked = true;

		if (levelLabel != null)
			levelLabel.text = unlockLevel.ToString();
		gameObject.SetActive(true);
		if (lockedView != null)
			lockedView.SetActive(true);
	}

	/// <summary>
	/// Opens the lock if the player's level reached the door's; a lock stays otherwise.
	/// </summary>
	public void Unlock()
	{
		if (!isLocked || Singleton<User>.instance.playerData.level < mUnlockLevel)
			return;

		isLocked = false;
		if (mAnimate && unlockAnimation != null)
			unlockAnimation.Play();
		if (lockedView != null)
			lockedView.SetActive(false);
		gameObject.SetActive(false);
	}
}
