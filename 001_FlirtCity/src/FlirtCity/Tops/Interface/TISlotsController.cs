/*
 * Fills the slot list of one rank table: a slot per listed player, plus the user's own line at the
 * end when the user is not among them. It then shows the matching description view and reselects a
 * saved player.
 */
using System.Collections.Generic;
using Slots;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	/// <summary>
	/// The list of a rank table: one slot per player (and a last one for the user when the user is
	/// outside the table), with the top's description above it.
	/// </summary>
	public class TISlotsController : BaseSlotsController
	{
		public SlotsContainer slotsContainer;
		public TICategoryDesc globalDesc;
		public TICategoryDesc challengeDesc;

		private bool mInited;

		public void Show(TLCategory category, TIBaseCategoryPresenter presenter, bool isChallenge, string savedPlayerID)
		{
			// The container is initialised on the first call; later calls clear the previous slots
			// instead.
			if (!mInited)
			{
				Init(slotsContainer);
				mInited = true;
			}
			else
			{
				Clear();
			}

			presenter.categoryDesc = category.desc;

			List<BaseSlotData> data = new List<BaseSlotData>();
			bool userListed = false;
			foreach (TLPlayer player in category.players)
			{
				TISlotData slotData = new TISlotData(presenter, player);
				userListed |= slotData.isUser;
				data.Add(slotData);
			}
			// E.g. a table of 50 players without the user gets a 51st slot for the user's line,
			// when one was sent.
			if (!userListed && category.user != null)
			{
				data.Add(new TISlotData(presenter, category.user));
			}

			ShowDesc(isChallenge ? challengeDesc : globalDesc, category.desc, presenter);
			// The other view gets null, which hides it.
			ShowDesc(isChallenge ? globalDesc : challengeDesc, null, presenter);

			Show(data, null);

			// Only the first slot with that player id is selected.
			if (!string.IsNullOrEmpty(savedPlayerID))
			{
				foreach (BaseSlotData slot in data)
				{
					TISlotData slotData = (TISlotData)slot;
					if (slotData.player.playerData.id == savedPlayerID)
					{
						slotData.Select();
						break;
					}
				}
			}
		}

		private static void ShowDesc(TICategoryDesc view, TLCategoryDesc desc, TIBaseCategoryPresenter presenter)
		{
			if (view == null)
			{
				return;
			}
			view.gameObject.SetActive(desc != null);
			if (desc != null)
			{
				view.UpdateView(desc, presenter);
			}
		}
	}
}
