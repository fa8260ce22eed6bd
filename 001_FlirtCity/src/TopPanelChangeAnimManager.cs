/*
 * Singleton that maps resource types to registered top-panel views and animates resource changes
 * with pooled objects. For each DeltaData it flies an icon along a path to the view when the delta
 * is positive, and for every delta it shows a fly label with the amount. Each running animation is
 * kept in mActiveAnimations with an AnimData. Update feeds the animation's progress into its view
 * as small increments, so the counter changes in step with the flight. On completion the rest of
 * the delta is applied, the entry is dropped and the object goes back to its pool. A restart or
 * scene unload terminates them all, and the component is enabled only while animations exist,
 * which gates Update.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Этот класс позволяет бросать уведомления о том, что ресурсы игрока изменились
/// Этот класс отобразит анимации и т.д. Он учитывает какие на самом деле бонусы попали в кошелек игрока
/// и как это включить в диалог его можно уже не задумыватся
/// </summary>
public class TopPanelChangeAnimManager : ResourceSingletonBehaviour<TopPanelChangeAnimManager>
{
    /// <summary>
    /// Thin wrapper over a UserResource, built from an existing resource, a type and delta, or an
    /// item id and delta.
    /// </summary>
    public struct DeltaData
    {
        private UserResource mUserResource;

        public DeltaData(UserResource userResource)
        {
            mUserResource = userResource;
        }

        public DeltaData(UserResource.EType type, int delta)
        {
            mUserResource = UserResource.Create(type, delta);
        }

        public DeltaData(int itemID, int delta)
        {
            mUserResource = UserResource.CreateItemResource(itemID, delta);
        }

        public UserResource.EType type
        {
            get { return mUserResource.type; }
        }

        public int delta
        {
            get { return mUserResource.delta; }
        }

        /// <summary>
        /// Undefined or zero-delta entries count as invalid, but OnResourceChanged does not check
        /// this.
        /// </summary>
        public bool isValid
        {
            get { return type != UserResource.EType.Undefined && delta != 0; }
        }

        public bool isPositive
        {
            get { return delta > 0; }
        }

        public UserResource ToResource()
        {
            return mUserResource;
        }
    }

    // Чтобы роста имел разумный вид
    const float FLY_PERCENT_DELAY_STEP = 0.8f;

    /// <summary>
    /// Links one animation to its view. Only a main animation pushes value changes into the view.
    /// </summary>
    private class AnimData
    {
        public ITopPanelResourceView view;

        /// <summary>
        /// mAllDelta is the total change; mLastDelta is how much has already been sent to the view.
        /// </summary>
        int mAllDelta;
        int mLastDelta;
        bool mIsMainAnim;

        ITopPanelChangeAnimation mChangeAnim;

        public AnimData(ITopPanelResourceView view, ITopPanelChangeAnimation changeAnim, bool isMainAnim, int delta = 0)
        {
            this.view = view;
            mChangeAnim = changeAnim;
            mAllDelta = delta;
            this.mIsMainAnim = isMainAnim;
            mLastDelta = 0;
        }

        public void UpdateDelta()
        {
            UpdateDelta(mChangeAnim.animProgress);
        }

        public void Finish()
        {
            UpdateDelta(1f);
        }

        private void UpdateDelta(float progress)
        {
            if (!mIsMainAnim)
            {
                return;
            }

            // With mAllDelta 10: progress 0.34 gives 3 and AddDelta(3); progress 0.5 gives 5 and
            // AddDelta(2); Finish gives 10 and AddDelta(5). Comparing absolute values makes
            // negative totals behave the same way and ignores progress that goes backward.
            int newDelta = Mathf.RoundToInt(progress * mAllDelta);
            if (Mathf.Abs(newDelta) <= Mathf.Abs(mLastDelta))
            {
                return;
            }

            int deltaUpd = newDelta - mLastDelta;
            mLastDelta = newDelta;

            view.AddDelta(deltaUpd);
        }
    }

    #region Fields
    public TopPanelPathAnimation pathAnimationPrefab;
    public TopPanelFlyLabel flyLabelPrefab;

    private Dictionary<UserResource.EType, TopPanelResourceView> mViews;

    private PrefabPool<TopPanelPathAnimation> mPathAnimationPool;
    private PrefabPool<TopPanelFlyLabel> mFlyLabelPool;

    private Dictionary<ITopPanelChangeAnimation, AnimData> mActiveAnimations;
    private Transform mTrans;

    /// <summary>
    /// Stands in for types with no registered view, and for every delta when forceMockView is set.
    /// </summary>
    private ITopPanelResourceView mMockResourceView;
    #endregion

    #region ResourceSingletonBehaviour implementation
    protected override void init()
    {
        mMockResourceView = new TopPanelMockResourceView();

        mTrans = this.transform;
        mViews = new Dictionary<UserResource.EType, TopPanelResourceView>();

        mPathAnimationPool = new PrefabPool<TopPanelPathAnimation>(this.pathAnimationPrefab);
        mFlyLabelPool = new PrefabPool<TopPanelFlyLabel>(this.flyLabelPrefab);

        mActiveAnimations = new Dictionary<ITopPanelChangeAnimation, AnimData>();

        SceneTeleporter.instance.OnSceneStartUnload += this.OnSceneStartUnload;
    }

    protected override void clear()
    {
        SceneTeleporter.instance.OnSceneStartUnload -= this.OnSceneStartUnload;
        // OnRestart is subscribed in Start, not init, so it is unsubscribed here.
        GameModel.instance.OnGameRestart -= this.OnRestart;
    }
    #endregion

    #region Monobehaviour implementation
    void Start()
    {
        GameModel.instance.OnGameRestart += this.OnRestart;
    }
    #endregion

    #region Public methods
    public void RegisterResourceView(TopPanelResourceView view)
    {
        // Dictionary.Add throws for a duplicate key, so a view must be unregistered before another
        // view of the same type registers.
        mViews.Add(view.type, view);
    }

    public void UnregisterResourceView(TopPanelResourceView view)
    {
        List<ITopPanelChangeAnimation> removeKeys = null;
        // Keys are collected first because removing entries while enumerating the dictionary would
        // break the enumerator.
        foreach (KeyValuePair<ITopPanelChangeAnimation, AnimData> pair in mActiveAnimations)
        {
            if (pair.Value.view == view)
            {
                if (removeKeys == null)
                {
                    removeKeys = new List<ITopPanelChangeAnimation>();
                }
                removeKeys.Add(pair.Key);
            }
        }
        if (removeKeys != null)
        {
            for (int i = 0; i < removeKeys.Count; i++)
            {
                // These animations are terminated, not finished, so the view gets none of the
                // remaining delta.
                this.RemoveActiveAnimation(removeKeys[i], true, true);
            }
        }

        mViews.Remove(view.type);
    }

    /// <summary>
    /// Ресурсы пользователя изменились
    /// </summary>
    /// <param name="fromPos">Откуда прилетит анимация</param>
    /// <param name="deltasData">Какие типы ресурсов изменились и на какую величину</param>
    /// <param name="forceMockView">При дельте, которая не попадает в вьюшку новый лэйбл не создается</param>
    /// <returns>Возвращает длину анимации</returns>
    public float OnResourceChanged(Vector3 fromPos, bool forceMockView, params DeltaData[] deltasData)
    {
        // With no TopPanel in the scene nothing is animated, and the 0 result makes helper
        // callbacks run at once.
        if (SingleSceneBehaviour<TopPanel>.instance == null)
        {
            return 0f;
        }

        // Positive and negative deltas are staggered separately, each in steps of
        // FLY_PERCENT_DELAY_STEP.
        float fpDelay = 0;
        float fmDelay = 0;
        var parent = SingleSceneBehaviour<TopPanel>.instance.animationParent;

        foreach (var data in deltasData)
        {
            TopPanelResourceView view = null;
            if (!forceMockView)
            {
                // Negative deltas never get a path animation; a type with no registered view falls
                // back to the mock view.
                mViews.TryGetValue(data.type, out view);

                if (view != null && data.isPositive)
                {
                    // Создаем анимацию прилета
                    TopPanelPathAnimation animation = mPathAnimationPool.GetObject();

					var trans = animation.transform;
					trans.AddTo(parent);

                    animation.RunAnimation(fromPos, view.targetTransform.position, view.iconName, data.delta);
                    // For a positive delta the path animation is the main one, so the view counts
                    // up during the flight.
                    this.AddActiveAnimation(animation, view, data.delta, true);
                }
            }

            ITopPanelResourceView realView = view != null ? view : mMockResourceView;
            TopPanelFlyLabel flyLabel = mFlyLabelPool.GetObject();

            var flyTrans = flyLabel.transform;
            flyTrans.AddTo(parent);

            Vector3 flyFromPos = fromPos;
            // Keeps the target's z so the label is positioned at the view's depth.
            flyFromPos.z = realView.targetTransform.position.z;

            flyTrans.position = flyFromPos;

            float percentDelay;
            // Three positive deltas get delays 0, 0.8 and 1.6, leaving fpDelay at 2.4. The label
            // is the main animation only for negative deltas, so each change reaches the view
            // once.
            if (data.isPositive)
            {
                percentDelay = fpDelay;
                fpDelay += FLY_PERCENT_DELAY_STEP;
            }
            else
            {
                percentDelay = fmDelay;
                fmDelay += FLY_PERCENT_DELAY_STEP;
            }

            // Анимируем полет числа
            flyLabel.Animate(data.ToResource(), data.delta, percentDelay);

            // И ожидаем его завершения, если нужно
            this.AddActiveAnimation(flyLabel, realView, data.delta, !data.isPositive);
        }

        // Returns the larger accumulated stagger; StartAnimation treats it as the wait length.
        return fpDelay > fmDelay ? fpDelay : fmDelay;
    }

    public void OnResourceChangedByBuff(params DeltaData[] deltasData)
    {
        foreach (var data in deltasData)
        {
            TopPanelResourceView view = null;
            if (mViews.TryGetValue(data.type, out view))
            {
                view.OnStartBuffAnimation();
            }
        }
    }
    #endregion

    #region Event handlers
    private void OnRestart()
    {
        ClearAllActiveAnimations();
    }

    private void OnSceneStartUnload()
    {
        ClearAllActiveAnimations();
    }

    /// <summary>
    /// Natural completion calls Finish, which sends the rest of the delta before the entry is
    /// removed.
    /// </summary>
    private void OnAnimationFinished(ITopPanelChangeAnimation changeAnimation)
    {
        RemoveActiveAnimation(changeAnimation, false, true);
    }
    #endregion

    #region Private methods
    private void ClearAllActiveAnimations()
    {
        foreach (var pair in mActiveAnimations)
        {
            // removeFromDict is false because the dictionary is being enumerated; it is cleared in
            // one step afterward.
            this.RemoveActiveAnimation(pair.Key, true, false);
        }

        mActiveAnimations.Clear();
        this.enabled = false;
    }

    private void RemoveActiveAnimation(ITopPanelChangeAnimation changeAnimation, bool terminate, bool removeFromDict)
    {
        // Завершаем, если нужно
        if (terminate)
        {
            changeAnimation.Terminate();
        }
        else
        {
            // The entry must still be in the dictionary here, or the indexer throws.
            AnimData data = mActiveAnimations[changeAnimation];
            data.Finish();
        }

        // Удаляем из активных
        if (removeFromDict)
        {
            mActiveAnimations.Remove(changeAnimation);
            if (mActiveAnimations.Count == 0)
            {
                this.enabled = false;
            }
        }

        // Отписываемся от событий
        changeAnimation.OnComplete -= OnAnimationFinished;

        // Возвращаем объект в пул
        this.ReturnToPool(changeAnimation);
    }

    private void AddActiveAnimation(ITopPanelChangeAnimation changeAnimation, ITopPanelResourceView view, int delta, bool isMainAnimation)
    {
        if (isMainAnimation)
        {
            view.OnStartAnimation(delta);
        }

        AnimData data = new AnimData(view, changeAnimation, isMainAnimation, delta);
        // The handler is removed in RemoveActiveAnimation before the object is pooled, so a reused
        // object has no stale subscription.
        changeAnimation.OnComplete += OnAnimationFinished;
        mActiveAnimations.Add(changeAnimation, data);
        // The first active animation enables the component, which turns on Update.
        if (mActiveAnimations.Count == 1)
        {
            this.enabled = true;
        }
    }

    private void ReturnToPool(ITopPanelChangeAnimation changeAnimation)
    {
        Transform trans;
        // Anything that is not a path animation is treated as a fly label.
        TopPanelPathAnimation pathAnim = changeAnimation as TopPanelPathAnimation;
        if (pathAnim != null)
        {
            trans = pathAnim.transform;
            mPathAnimationPool.ReturnObject(pathAnim);
        }
        else
        {
            TopPanelFlyLabel labelAnim = changeAnimation as TopPanelFlyLabel;
            mFlyLabelPool.ReturnObject(labelAnim);
            trans = labelAnim.transform;
        }

        // Pooled objects are moved back under the manager, out of the panel's animation parent.
        trans.parent = mTrans;
    }
    #endregion

    #region Unity methods
    /// <summary>
    /// Runs only while the component is enabled, which means at least one animation is active.
    /// </summary>
    void Update()
    {
        foreach (var pair in mActiveAnimations)
        {
            pair.Value.UpdateDelta();
        }
    }
    #endregion
}
