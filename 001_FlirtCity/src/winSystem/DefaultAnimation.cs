/*
 * Plays a window's opening and closing through the Animator triggers Show and Hide, and calls the
 * stored callback from animation events. If the object has no Animator, one is added with a
 * controller loaded from Resources, while an existing Animator keeps its own controller. Close
 * relies on the Animator that Show set up.
 */
using UnityEngine;
using System;

namespace winSystem
{
    public class DefaultAnimation : BaseWindowAnimation
    {
        private const string DEFAULT_ANIM_CONTROLLER = "BaseWindowAnimController";

        private Animator mAnimator = null;
        private Action mCallback = null;
        private bool opening;

        void Init()
        {
            mAnimator = GetComponent<Animator>();

            if (mAnimator == null)
            {
                mAnimator = gameObject.AddComponent<Animator>();
                mAnimator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(DEFAULT_ANIM_CONTROLLER);
            }
        }

        public override void Show(Action callback)
        {
            if (mAnimator == null)
            {
                Init();
            }
            mCallback = callback;
            opening = true;
            mAnimator.SetTrigger("Show");
        }

        public override void Close(Action callback)
        {
            mCallback = callback;
            opening = false;
            mAnimator.SetTrigger("Hide");
        }

        // should be invoked using animation events
        void OnOpenAnimationFinished()
        {
            // The opening flag lets only the event that matches the last request fire the
            // callback, which is then cleared so it runs once.
            if (opening)
            {
                SaveCalls.Call(mCallback);
                mCallback = null;
            }
        }
        void OnCloseAnimationFinished()
        {
            if(!opening)
            {
                SaveCalls.Call(mCallback);
                mCallback = null;
            }
        }
    }
}
