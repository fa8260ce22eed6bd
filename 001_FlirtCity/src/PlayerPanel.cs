/*
 * Shows one player's name, photo, a vertical column of stat bars and a grid of used-cheat slots,
 * and marks the panel as selected by raising its depth. Init builds the bars lazily and is called
 * by both SetPlayer and ToBlindMode, so either may come first. UpdateStats counts bar change
 * animations in a shared counter. The first one plays the skill-change effect and a scale pulse,
 * and the effect stops once every counted bar has reported its end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPanel : MonoBehaviour
{
	private const float DISABLE_ALPHA = 0.5f;
	private const float FADE_ALPHA = 1f;

	private const int SELECTED_DEPTH = 3;
	private const int UNSELECTED_DEPTH = 1;

	public PlayerStatBar StatBarPrefab;
	public float StatBarStep = -22f;
	public UILabel NameLabel;
	public UIWidget DarkenRect;
	public GameObject StatContainer;
	public Transform AnimContainer;
	public PhotoLoader photoLoader;
	public UIGrid cheatsGrid;
	public PlayerViewPanelCheatSlot cheatSlotPrefab;
	public GameObject selectFrame;
	public TweenScale statContainerRootTweener;
	public PlayerPanelFX fxManager;

	private Dictionary<int, PlayerViewPanelCheatSlot> mCheatSlots = new Dictionary<int, PlayerViewPanelCheatSlot>();
	private Player m_Player;
	private List<PlayerStatBar> mBars;
	private UIPanel mPanel;
	private bool mInited;

	/// <summary>
	/// Number of bar change animations still running; it is only written through the property
	/// below.
	/// </summary>
	private int _mChangeSkillAnimsInProgress;
	private int mChangeSkillAnimsInProgress
	{
		get { return _mChangeSkillAnimsInProgress; }
		// A negative value is logged and not stored, so the counter keeps its last value. Going
		// from 0 to 1 starts the effect and the scale tween once, while later increases only
		// count. Reaching 0 stops the effect.
		set 
		{
			if(_mChangeSkillAnimsInProgress != value)
			{
				if(value < 0)
				{
					Debug.LogException(new Exception("[PlayerPanel]SkillAnimsInProgress is less then 0"));
				}
				else
				{
					if(_mChangeSkillAnimsInProgress < value && value == 1)
					{
						fxManager.PlayChangeSkillAnim();
						statContainerRootTweener.PlayForward();
						statContainerRootTweener.ResetToBeginning();
						// Set replaces any earlier finish handler, so OnTweenFinish runs once per
						// pulse and plays the tween back.
						EventDelegate.Set(statContainerRootTweener.onFinished, OnTweenFinish);
					}

					_mChangeSkillAnimsInProgress = value;

					if(_mChangeSkillAnimsInProgress == 0)
					{
						fxManager.StopChangeSkillAnim();
					}
				}
			}
		}
	}

	void Init()
	{
		if (mInited) return;
		mInited = true;

		mPanel = gameObject.GetComponent<UIPanel>();
		mBars = new List<PlayerStatBar>();
		Vector3 localPos = Vector3.zero;

		selectFrame.SetActive(false);

		for (int a = 0; a < StatType.COUNT; a++)
		{
			// Bars stack by StatBarStep: with the default -22, bar 0 sits at y 0 and bar 2 at y
			// -44. The loop index also serves as the stat type, which UpdateStats reuses to read
			// the player's skill.
			localPos.y = StatBarStep * a;
			PlayerStatBar bar = GameObjectUtils.AddChild(StatContainer, StatBarPrefab, true, false);
			bar.transform.localPosition = localPos;
			bar.name = "Bar" + a;
			bar.Init((StatType.EMain)a);
			bar.OnChangeAnimationFinish += OnChangeAnimationFinish;
			mBars.Add(bar);
		}
	}

	public void SetPlayer(Player p)
	{
		Init();
		m_Player = p;
		NameLabel.text = m_Player.name;
		// The photo loads only while the root object is active; otherwise OnEnable loads it once
		// the panel is enabled.
		if (gameObject.transform.root.gameObject.activeSelf)
		{
			photoLoader.LoadPhoto(m_Player.photoUrl, m_Player.sex ? ChageRandomizer.PlayerTypes.Male : ChageRandomizer.PlayerTypes.Female);
		}
	}

	void OnEnable()
	{
		if (m_Player != null)
		{
			photoLoader.LoadPhoto(m_Player.photoUrl, m_Player.sex ? ChageRandomizer.PlayerTypes.Male : ChageRandomizer.PlayerTypes.Female);
		}
	}

	public void SetEnable(bool value)
	{
	}

	public void UpdateStats(int maxValue)
	{
		for (int a = 0; a < mBars.Count; a++)
		{
			// Each bar whose SetValue returns true adds one to the counter, and that bar's finish
			// event takes it off again.
			if(mBars[a].SetValue(m_Player.GetTotalSkill(a), maxValue))
				mChangeSkillAnimsInProgress++;
		}
	}

	void OnChangeAnimationFinish()
	{
		mChangeSkillAnimsInProgress--;
	}

	public void UpdateCheats(Dictionary<int, int> usedCheats)
	{
		if (cheatsGrid == null || usedCheats == null) return;
		List<Consumable> consumables = Shop.Instance.GetConsumableByType(Item.E_ItemType.EIT_SUPER_ACTIONS);
		List<Consumable> availableCheats = new List<Consumable>();
		for (int i = 0; i < consumables.Count; i++)
		{
			if(consumables[i].IsFit(false))
			{
				availableCheats.Add(consumables[i]);
			}
		}
		foreach (var cheat in usedCheats)
		{
			PlayerViewPanelCheatSlot slot;
			// There is one slot per cheat key, created on first use and then reused; keys missing
			// from later calls keep their slot. The key indexes the list of fitting super-action
			// consumables, so it must be below that list's count.
			if (!mCheatSlots.TryGetValue(cheat.Key, out slot))
			{
				slot = GameObjectUtils.AddChild(cheatsGrid.gameObject, cheatSlotPrefab, true, false);
				mCheatSlots[cheat.Key] = slot;
			}
			slot.SetData(availableCheats[cheat.Key], cheat.Value);
		}
		cheatsGrid.Reposition();
	}

	public void SetSelected(bool value)
	{
		if(value)
			mPanel.depth = SELECTED_DEPTH;
		else
			mPanel.depth = UNSELECTED_DEPTH;

		selectFrame.SetActive(value);
	}

	public void FinishShow()
	{
		mPanel.depth = SELECTED_DEPTH;
		selectFrame.SetActive(false);
	}

	public void ToBlindMode()
	{
		Init();
		for (int a = 0; a < mBars.Count; a++)
		{
			mBars[a].SetBlindMode(true);
		}
	}

	void OnTweenFinish()
	{
		EventDelegate.Remove(statContainerRootTweener.onFinished, OnTweenFinish);
		statContainerRootTweener.PlayReverse();
	}
}
