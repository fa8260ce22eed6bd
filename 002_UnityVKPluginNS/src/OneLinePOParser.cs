/// <summary>
/// Reads and writes PO entries where the msgid and its msgstr share one line, registering each pair
/// through the base class's addPhrase. Empty lines and lines starting with '#' are skipped, as are
/// lines missing either keyword. Lines written by toLine carry no space between the closing quote
/// of the id and MSG_STR, and that is the layout the offsets here assume.
/// </summary>
public class OneLinePOParser : POParser
{
	public OneLinePOParser()
	{
	}

	protected override void parseLine( string line )
	{
		// comment
		if ( line.Length == 0 || line[0] == '#' )
			return;

		int indexID  = line.IndexOf( MSG_ID );
		int indexStr = line.IndexOf( MSG_STR );
		if ( indexID < 0 || indexStr < 0 )
			return;

		// retrieve the translation ID
		int posStart = indexID + MSG_ID.Length + 2;
		// The start skips the keyword, one separator and the opening quote; the trailing minus 1
		// drops the id's closing quote, which must sit right before MSG_STR.
		int length   = indexStr - posStart - 1;
		string id    = line.Substring( posStart, length );

		// retrieve the translated string
		posStart     = indexStr + MSG_STR.Length + 2;
		// Drops the last character as the closing quote, so the line must arrive without its
		// trailing newline.
		length       = line.Length - posStart - 1;
		string str   = line.Substring( posStart, length );

		// add the phrase to the dictionary
		addPhrase( id, str );
	}

	protected override string toLine( string id, string str )
	{
		string line = "msgid \"" + id + "\"";
		line += "msgstr \"" + str + "\"\n";

		return line;
	}
}
