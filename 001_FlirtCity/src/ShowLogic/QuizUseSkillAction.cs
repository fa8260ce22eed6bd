using System;

namespace ShowLogic
{
	/// <summary>
	/// Use-skill action that keeps the server's answer choices and stays not ready after the
	/// prediction until MarkAsReady is called.
	/// </summary>
	public class QuizUseSkillAction : TVShowUseSkillAction
	{
		private SimpleJSON.JSONClass _choises;

		public Action<SimpleJSON.JSONClass> OnGetPoints;

		public override void Parse(SimpleJSON.JSONNode a_json)
		{
			base.Parse (a_json);
			_choises = a_json["request"]["choices"].AsObject;
		}

		public override void FinishPrediction(TVShowPlayerAction a_realAction)
		{
			base.FinishPrediction(a_realAction);
			// The real action's choices go to OnGetPoints, which expects that action to be of this
			// type.
			isReady = false;
			QuizUseSkillAction q = a_realAction as QuizUseSkillAction;
			SaveCalls.Call(OnGetPoints, q._choises);
		}

		public void MarkAsReady()
		{
			isReady = true;
		}
	}
}
