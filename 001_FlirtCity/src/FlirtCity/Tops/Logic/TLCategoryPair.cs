using System;

namespace FlirtCity.Tops.Logic
{
	/// <summary>
	/// A top's two tables: the current one first; the second is the user's friends for a global top
	/// and the previous round for a challenge.
	/// </summary>
	public class TLCategoryPair
	{
		public readonly TLCategoryDesc desc;
		public readonly TLCategory firstCategory = new TLCategory();
		public readonly TLCategory secondCategory = new TLCategory();

		private readonly ITLCategoryLoader mLoader;

		public event Action<TLCategory> OnCategoryLoaded;

		public TLCategoryPair(TLCategoryDesc desc, ITLCategoryLoader loader)
		{
			this.desc = desc;
			mLoader = loader;
			firstCategory.desc = desc;
			secondCategory.desc = desc;
		}

		public bool isChallenge
		{
			get { return desc is TLChallengeCategoryDesc; }
		}

		public string panelIconName
		{
			get { return desc.panelIconName; }
		}

		/// <summary>
		/// Asks the loader for the first or the second table, unless that load already runs.
		/// </summary>
		public void LoadCategory(bool isFirst)
		{
			TLCategory category = isFirst ? firstCategory : secondCategory;
			if (mLoader.IsInProgress(category))
			{
				return;
			}
			mLoader.LoadCategory(category, desc.id, isChallenge, isFirst, OnLoaded);
		}

		private void OnLoaded(TLCategory category)
		{
			SaveCalls.Call(OnCategoryLoaded, category);
		}

		public void Reset()
		{
			mLoader.RemoveCallbackFor(firstCategory);
			mLoader.RemoveCallbackFor(secondCategory);
			firstCategory.Reset();
			secondCategory.Reset();
		}
	}
}
