using UnityEngine;
using ShowLogic;
using Show.View.Main;
using Show.View.Main.Animations;
using Show.View.TargetSelect;

/// <summary>
/// Logic of the show scene (tagged "GameController"): hands the presenters to the scene's views
/// (the quiz phrases included) and ends the show with the end animation and the win or lose window.
/// Views left unset are skipped; without an animation controller the end animation counts as
/// finished at once.
/// </summary>
public class ShowSceneLogic : MonoBehaviour
{
	public TVShowObjectLoadingManager loadingManager;
	public TargetSelectContainerView targetSelectView;
	public TargetSelectAnimationController targetSelectAnimController;
	public MainTVShowAnimController mainAnimController;
	public PlayerViewsController playerViewsController;
	public TVShowMenuView menuView;
	public CheatsPanel cheatsPanel;
	public TVShowSkillButtonsController skillButtonsController;
	public TVShowTurnView turnView;
	public NoActTipView noActTipView;
	public TVShowPostEffectView postEffectView;
	public TVShowPhrasesController phrasesController;
	public VideoRecordingController videoRecordingController;

	TVShowPresenter mPresenter;
	MainShowPresenter mMSPresenter;

	public int winnerIndex { get; private set; }

	void Start()
	{
		TVShow show = Singleton<TVShow>.instance;
		mPresenter = show.GetPresenter();
		mMSPresenter = mPresenter.GetMSPresenter();
		winnerIndex = -1;

		if (targetSelectView != null) targetSelectView.Init(mPresenter.GetTSPresenter());
		if (targetSelectAnimController != null) targetSelectAnimController.Init(mPresenter);
		if (mainAnimController != null) mainAnimController.Init(mMSPresenter);
		if (playerViewsController != null) playerViewsController.Init(mMSPresenter, mPresenter.hasActiveShow);
		if (menuView != null) menuView.Init(mMSPresenter);
		if (cheatsPanel != null) cheatsPanel.Init(mMSPresenter);
		if (skillButtonsController != null) skillButtonsController.Init(mMSPresenter);
		if (turnView != null) turnView.Init(mMSPresenter);
		if (noActTipView != null) noActTipView.Init(mMSPresenter);
		if (postEffectView != null) postEffectView.Init(mMSPresenter);

		if (phrasesController != null) phrasesController.Init(mMSPresenter);
		if (videoRecordingController != null) videoRecordingController.Init(mMSPresenter);

		mMSPresenter.OnShowEndAnimFinish += OnShowEndAnimFinish;

		show.ShowSceneLoaded(loadingManager);
	}

	void OnDestroy()
	{
		if (mMSPresenter == null)
			return;

		if (targetSelectAnimController != null) targetSelectAnimController.Destroy();
		if (mainAnimController != null) mainAnimController.Destroy();
		if (playerViewsController != null) playerViewsController.Destroy();
		if (menuView != null) menuView.Destroy();
		if (cheatsPanel != null) cheatsPanel.Destroy();
		if (skillButtonsController != null) skillButtonsController.Destroy();
		if (turnView != null) turnView.Destroy();
		if (noActTipView != null) noActTipView.Destroy();
		if (postEffectView != null) postEffectView.Destroy();
		if (targetSelectView != null) targetSelectView.Clear();
		if (phrasesController != null) phrasesController.Destroy();

		mMSPresenter.OnShowEndAnimFinish -= OnShowEndAnimFinish;
	}

	/// <summary>
	/// The final action was played: the end animation starts.
	/// </summary>
	public void ShowFinish(int winnerId)
	{
		winnerIndex = winnerId;
		MainShowPresenter presenter = Singleton<TVShow>.instance.GetMSPresenter();
		presenter.PlayEndAnim();

		if (mainAnimController != null)
			return;

		// Nothing plays the end animation: it counts as finished.
		if (mMSPresenter == presenter)
			presenter.ShowEndAnimFinish();
		else
			OnShowEndAnimFinish();
	}

	void OnShowEndAnimFinish()
	{
		Singleton<TVShow>.instance.OnShowFinishWindow(Singleton<TVShow>.instance.GetMSPresenter().userWonShow);
	}
}
