/*
 * Loads a TLCategory and reports completion through a callback; callers can check whether a load
 * is in progress and remove the pending callback.
 */
using System;

namespace FlirtCity.Tops.Logic
{
    public interface ITLCategoryLoader
    {
        void LoadCategory(TLCategory category, string categoryName, bool isChallenge, bool isFirst, Action<TLCategory> onComplete);
        bool IsInProgress(TLCategory category);
        bool RemoveCallbackFor(TLCategory category);
    }
}
