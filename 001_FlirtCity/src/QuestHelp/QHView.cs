using guidance;

namespace QuestHelp
{
	/// <summary>
	/// The guide view a quest help scenario draws its arrows in.
	/// </summary>
	public class QHView : GuideView
	{
	}
}
