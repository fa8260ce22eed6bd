using FlirtCity.Tops.Interface;
using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Game
{
	/// <summary>
	/// The tops scene's presenter: the user, the texts, and the visit of a player's house.
	/// </summary>
	public class TGCategoryPresenter : TIBaseCategoryPresenter
	{
		public override Player user
		{
			get { return Singleton<User>.instance.playerData; }
		}

		public override string LocalizeTime(int seconds)
		{
			return Singleton<FCLocalization>.instance.LocalizeTime(seconds, true);
		}

		public override string LocalizePlayers(int playerNum)
		{
			string text = Singleton<FCLocalization>.instance.GetStr("ET_TOPS_PLAYERS").Replace("%num%", playerNum.ToString());
			return LocalizationManager.instance.HandlePlural(text);
		}

		/// <summary>
		/// An empty second table (no friends or no previous round yet) is asked for again.
		/// </summary>
		public override void OnEmptyCategoryClick(TLCategoryPair categoryPair)
		{
			categoryPair.LoadCategory(false);
		}

		public override void VisitPlayer(TLPlayer player)
		{
			if (player == null || player.playerData == null)
			{
				return;
			}
			HouseSceneLogic.GoToSpecialOwner(player.playerData);
		}
	}
}
