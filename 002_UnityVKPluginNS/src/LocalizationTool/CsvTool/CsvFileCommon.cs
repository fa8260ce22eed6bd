namespace LocalizationTool.CsvTool
{
	public abstract class CsvFileCommon
	{
		// constants for CsvSpecialChars
		private const int DelimiterIndex = 0;
		private const int QuoteIndex = 1;
		/// <summary>
		/// The delimiter and quote are stored at fixed indexes in this array, so the setters change
		/// what the reader treats as special.
		/// </summary>
		protected char[] SpecialChars = new char[] { ',', '"', '\r', '\n' };

		/// <summary>
		/// The delimiter to use(default ',')
		/// </summary>
		public char Delimiter { get { return SpecialChars[DelimiterIndex]; } set { SpecialChars[DelimiterIndex] = value; } }

		/// <summary>
		/// The quote to use(default '"')
		/// </summary>
		public char Quote { get { return SpecialChars[QuoteIndex]; } set { SpecialChars[QuoteIndex] = value; } }
	}
}
