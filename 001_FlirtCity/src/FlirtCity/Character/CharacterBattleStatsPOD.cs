namespace FlirtCity.Character
{
	/// <summary>
	/// Plain stats values; skill index 0 is Beauty, 1 Intellect, 2 Style.
	/// </summary>
	public class CharacterBattleStatsPOD : ICharacterBattleStats
	{
		public int Beauty { get; set; }
		public int Intellect { get; set; }
		public int Style { get; set; }

		public int GetTotalSkill(int index)
		{
			switch (index)
			{
				case 0: return Beauty;
				case 1: return Intellect;
				case 2: return Style;
				default: return 0;
			}
		}

		public int[] GetRawSkills()
		{
			return new int[] { Beauty, Intellect, Style };
		}
	}
}
