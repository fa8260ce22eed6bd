using System.Collections.Generic;

namespace FlirtCity.Tops.Logic
{
	/// <summary>
	/// One rank table of a top (current, friends or previous); loaded once its players came.
	/// </summary>
	public class TLCategory
	{
		public readonly List<TLPlayer> players = new List<TLPlayer>();

		/// <summary>
		/// The top this table belongs to.
		/// </summary>
		public TLCategoryDesc desc;

		/// <summary>
		/// The user's own line, also when the user is outside the table; null when unknown.
		/// </summary>
		public TLPlayer user;

		public bool loaded { get; private set; }

		public void SetPlayers(IEnumerable<TLPlayer> newPlayers, TLPlayer userLine)
		{
			players.Clear();
			players.AddRange(newPlayers);
			user = userLine;
			loaded = true;
		}

		public void Reset()
		{
			players.Clear();
			user = null;
			loaded = false;
		}
	}
}
