/// <summary>
/// Table of top panel parts; it skips hidden parts so the row closes up when one hides.
/// </summary>
public class TopPanelTable : UITable
{
	protected void Awake()
	{
		hideInactive = true;
	}
}
