/*
 * Shows one quest in the quest panel: icon, new-quest badge, countdown timer, progress bounce and
 * completed look, all driven by an Animator. SetData binds a quest. SetQuest moves the one-second
 * timer tick from the old quest to the new one and loads the icon. UpdateData refreshes the views
 * and queues UpdateAnimationState through the event dispatcher. OnBounceComplete lowers the bounce
 * count by one each time it is invoked, and OnTurnToCompleteView switches to the completed icon. A
 * click opens the quest in the quests window when that window exists.
 */
using UnityEngine;
using RalviTraUtils;
using SimpleJSON;

public class QuestSlot : MonoBehaviour
{
	const string ANIM_PARAMS_COMPLETED_QUESTS = "CompletedQuest";
	const string ANIM_PARAMS_NEW_QUEST = "NewQuest";
	const string ANIM_PARAMS_PROGRESS_BOUNCE = "ProgressBounceCount";
	const string ANIM_PARAMS_ON_UPDATE = "OnUpdate";
	const int PROGRESS_BOUNCE_COUNT = 7;
	
    public tk2dSprite icon;
    public GameObject newQuestView;
    public UILabel timerLabel;
    public GameObject timerView;
    public GameObject completeIcon;
    public GameObject progressView;
	public UISprite backSprite;
	public GameObject sunLight;
    public UIButton button;
	
	Quests.Data mQuest;
	Animator mAnimator;
	/// <summary>
	/// -1 means no count has been sent yet, so even a first SetBounceCount(0) updates the animator.
	/// </summary>
	int mBounceCount;
	
	public Quests.Data quest { get { return mQuest; } }
	
	private void Awake()
	{
		mBounceCount = -1;
		mAnimator = GetComponent<Animator>();
	}
    
    private void OnDestroy()
    {
        // Passing null removes the timer tick, so the Timer singleton no longer calls UpdateTime
        // on this slot.
        SetQuest(null);
    }

	public void SetData(Quests.Data newQuest)
	{
		SetQuest(newQuest);
		UpdateData();
	}
	
	public void UpdateData()
	{
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(UpdateAnimationState, false);
        
        newQuestView.SetActive(mQuest.newQuest && !mQuest.completed);

        if (mQuest.hasTime) {
            timerView.SetActive(true);
            UpdateTime();
        } else {
            timerView.SetActive(false);
        }
    }
	
	private void SetQuest(Quests.Data newQuest)
	{
		// Removal checks the old quest's hasTime, the same test that decided whether the tick was
		// added.
		if (mQuest != null && mQuest.hasTime)
		{
			Singleton<Timer>.instance.Remove(UpdateTime);
		}
		
		mQuest = newQuest;
		
		if (mQuest != null)
		{
			if (mQuest.hasTime)
			{
                Singleton<Timer>.instance.AddTickTimer(UpdateTime, 1.0f);
            }
			
			// The icon is redrawn only when the sprite name differs. CheckQuestIcon then shows the
			// icon only if the loaded sprite matches the current quest's icon.
			if (icon.CurrentSprite.name != mQuest.icon)
			{
                CollectionManager.DrawImage (icon, mQuest.icon, CheckQuestIcon);
            }
			
			// The GameObject is renamed to the quest id.
			name = mQuest.id.ToString();
		}
	}

    private void UpdateTime() {
        if (mQuest.hasTime) {
            try {
                timerLabel.text = Singleton<FCLocalization>.instance.LocalizeTime(mQuest.currentEndTime);

            } catch (StringUtils.NegativeTimeException e) {

                Debug.Log(e.Message);

                SingletonBehaviour<RequestBehaviour>.instance.Send(
                    RequestBehaviour.Requests.getActiveQuests
                );
            }
        }
    }

    private void SetCompleteView(bool value)
    {
        icon.gameObject.SetActive(!value);
		button.defaultColor = backSprite.color;
		completeIcon.SetActive(value);
    }
    
    private void UpdateAnimationState()
    {
		if (mQuest.completed) {
			// Completed quests get no bounces and show the sun light.
			SetBounceCount(0);
			sunLight.SetActive(true);
		} else {
			sunLight.SetActive(false);
			// The progress flag is used up here. A quest in progress gets 7 bounces once, then the
			// flag is cleared so the next update does not bounce again.
			SetBounceCount(mQuest.progress ? PROGRESS_BOUNCE_COUNT : 0);
			mQuest.progress = false;
		}
		
        // Every update resets the slot to the not-completed look. Only OnTurnToCompleteView
        // switches it to the completed look.
        SetCompleteView(false);
		mAnimator.SetBool(ANIM_PARAMS_COMPLETED_QUESTS, mQuest.completed);
		mAnimator.SetBool(ANIM_PARAMS_NEW_QUEST, mQuest.newQuest);
		mAnimator.SetTrigger(ANIM_PARAMS_ON_UPDATE);
    }
	
	private void CheckQuestIcon(tk2dBaseSprite sprite)
	{
        icon.gameObject.SetActive(sprite.CurrentSprite.name == mQuest.icon);
    }
	
	private void SetBounceCount(int count)
	{
		// The animator is updated only when the count changes. For example, starting from 7, each
		// OnBounceComplete lowers it by one, and at 0 progressView hides.
		if (count != mBounceCount)
		{
			mBounceCount = count;
			progressView.SetActive(mBounceCount > 0);
			mAnimator.SetInteger(ANIM_PARAMS_PROGRESS_BOUNCE, mBounceCount);
		}
	}
	
	void OnBounceComplete()
	{
		SetBounceCount(mBounceCount - 1);
	}
	
	void OnTurnToCompleteView()
	{
		SetCompleteView(true);
		sunLight.SetActive(false);
	}

    private void OnClick()
	{
		if (winSystem.QuestsWindowController.instance != null)
		{
	    	winSystem.QuestsWindowController.instance.OpenQuest(mQuest);
		}
	}
}
