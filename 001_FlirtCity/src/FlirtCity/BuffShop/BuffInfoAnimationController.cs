/*
 * Keeps track of the one info card that is showing its description, so opening another card first
 * flips the previous one back.
 */
using UnityEngine;


namespace FlirtCity.BuffShop
{

public class BuffInfoAnimationController
{
    BuffInfoAnimation mCurrentActiveInfo;


    public void Reset()
    {
        mCurrentActiveInfo = null;
    }

    public void OnNewActiveInfo(BuffInfoAnimation infoAnimation, bool isShowed)
    {
        if (isShowed)
        {
            // Calls ShowMainContent on the previous card; if that starts a flip back, the card
            // reports isShowed false, which clears the field before the next line sets it to the
            // new card.
            if (mCurrentActiveInfo != null)
                mCurrentActiveInfo.ShowMainContent();
            
            mCurrentActiveInfo = infoAnimation;
        }
        else
        {
            mCurrentActiveInfo = null;
        }
    }

    public void OnInfoDestroy(BuffInfoAnimation infoAnimation)
    {
        // Only the tracked card clears the field; other cards are ignored.
        if (infoAnimation == mCurrentActiveInfo)
        {
            mCurrentActiveInfo = null;
            Debug.LogWarning("[BuffInfoAnimationControler] current active info destroyed");
        }
    }
}

}
