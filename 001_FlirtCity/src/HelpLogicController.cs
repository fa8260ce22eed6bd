/// <summary>
/// Decides whether the user may help a friend with a wish, and sends the help through the social
/// network. A refused help is explained in the view.
/// </summary>
public class HelpLogicController
{
	private readonly IHelpView mView;

	public HelpLogicController(IHelpView view)
	{
		mView = view;
	}

	/// <summary>
	/// True when the help was sent.
	/// </summary>
	public bool TryToHelpFriend(Player friend, int helpIndex)
	{
		if (friend == null)
		{
			return false;
		}

		if (!Singleton<Inbox>.instance.friendsHelp.CanHelp(friend.systemId, helpIndex))
		{
			mView.ShowInfo("ET_HELP_NOT_AVAILABLE", null, null);
			return false;
		}

		Singleton<Social.SNManager>.instance.network.SendHelp(friend.id, helpIndex);
		// Today's help is spent at once; the server's next events confirm it.
		Singleton<Inbox>.instance.friendsHelp.SetHelped(friend.systemId, helpIndex);
		return true;
	}
}
