/*
 * Builds the quiz use-skill action; every other type goes to the base factory.
 */
namespace ShowLogic
{
	public class QuizShowActionFactory : TVShowActionFactory
	{
		protected override TVShowAction CreateByType(string actionType)
		{
			if (actionType == TYPE_USE_SKILL) return new QuizUseSkillAction();
			return base.CreateByType(actionType);
		}
	}
}
