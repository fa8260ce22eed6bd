/*
 * Bot drawer for the show room that always binds to the current user's player data before drawing.
 * A dummy flag switches body sprites to the "set_model_" variants, except names containing "bra".
 * For example, a body sprite named x becomes set_model_x.
 */
using System.Collections.Generic;
using botDrawerSystem;

namespace FlirtCity.ShowRoom
{
	public class ShowRoomUserBotDrawer : PlayerBotDrawer
	{
		const string BODY_SPRITES_PREFIX = "set_model_";
		bool mDummy = false;

		public void Rebind()
		{
			bindedPlayer = User.instance.playerData;
		}


		public void DrawBot(IEnumerable<Item> items, bool dummy)
		{
			mDummy = dummy;
			DrawBot( items );
		}


		public override void DrawBot(IEnumerable<Item> items)
		{
			// Rebinding on every draw keeps the drawer tied to the current
			// User.instance.playerData.
			Rebind();
			base.DrawBot(items);
		}

		protected override string GetBodyPartSpriteName(bool sex, int index)
		{
			string result = base.GetBodyPartSpriteName(sex, index);
			if(mDummy && !result.Contains("bra"))
			{
				result = BODY_SPRITES_PREFIX + result;
			}
			return result;
		}
	}
}
