/*
 * Enum of four choices for how an empty CSV line is treated.
 */
namespace LocalizationTool.CsvTool {
	public enum EmptyLineBehavior {
		NoColumns,
		EmptyColumn,
		Ignore,
		EndOfFile
	}
}
