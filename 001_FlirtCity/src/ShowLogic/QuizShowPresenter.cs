/*
 * Quiz version of the main show presenter. Its overrides put in the quiz action factory,
 * predictions and use-skill behaviour, and pass that behaviour's phrase-button and points events
 * on to the view. Phrase IDs and texts come from the predictions for the current turn and the last
 * skill used.
 */
using System;
using System.Collections.Generic;
using Show.Network;
using ShowLogic;

namespace ShowLogic
{
	public class QuizShowPresenter : MainShowPresenter
	{
		public event Action<bool> OnUpdatePhraseBtns;
		public event Action<Dictionary<string, int>> OnGetPoints;

		public QuizShowPresenter(TVShowServerOperations tvShowServerOperations, Func<TVShowPresenter.EState> getState, Func<bool> isControlledMode)
			: base(tvShowServerOperations, getState, isControlledMode)
		{
		}

		public bool showPhraseBtns
		{
			get
			{
				// Gives false when the behaviour is not the quiz kind.
				QuizShowUseSkillBehaviour b = mUseSkillBehaviour as QuizShowUseSkillBehaviour;
				if(b != null)
				{
					return b.showPhraseBtns;
				}
				return false;
			}
		}

		public void ChoosePhrase(string index)
		{
			QuizShowUseSkillBehaviour b = mUseSkillBehaviour as QuizShowUseSkillBehaviour;
			if(b != null)
			{
				b.ChoosePhrase(index);
			}
		}

		public string GetMessage(string messageIndex)
		{
			// The casts expect the quiz behaviour and predictions that the overrides below create.
			int lastSkill = (mUseSkillBehaviour as QuizShowUseSkillBehaviour).GetLastSkill();
			TVShowQuizPredictions p = mPredictions as TVShowQuizPredictions;
			return p.GetMessage(showTurn, lastSkill, messageIndex);
		}

		public string[] GetMessagesIds()
		{
			int lastSkill = (mUseSkillBehaviour as QuizShowUseSkillBehaviour).GetLastSkill();
			TVShowQuizPredictions p = mPredictions as TVShowQuizPredictions;
			return p.GetMessagesIds(showTurn, lastSkill);
		}

		/// <summary>
		/// Create an action factory
		/// </summary>
		protected override TVShowActionFactory CreateActionFactory()
		{
			return new QuizShowActionFactory();
		}

		/// <summary>
		/// Init predictor
		/// </summary>
		protected override void InitPredictions()
		{
			mPredictions = new TVShowQuizPredictions(ReplacePlayerName, GetUserIndex);
		}

		/// <summary>
		/// Create a skill show behaviour
		/// </summary>
		protected override TVShowUseSkillBehaviour CreateSkillBehaviour()
		{
			QuizShowUseSkillBehaviour b = new QuizShowUseSkillBehaviour(mActions, mPredictions, mTVShowServerOperations);
			b.OnUpdatePhraseBtns += OnUpdatePhraseBtnsCall;
			b.OnGetPoints += OnGetPointsCall;
			return b;
		}

		private void OnUpdatePhraseBtnsCall(bool show)
		{
			SaveCalls.Call(OnUpdatePhraseBtns, show);
			// The buttons hide when the chosen phrase's action is marked ready: the show goes on.
			if(!show)
				UpdateShow();
		}

		private void OnGetPointsCall(SimpleJSON.JSONClass json)
		{
			string[] ids = GetMessagesIds();
			Dictionary<string, int> points = new Dictionary<string, int>();
			
			// Builds an ID-to-points map from the choices JSON for the current answers. The IDs
			// must be distinct, since Dictionary.Add throws on a repeated key.
			for(int i = 0; i < ids.Length; ++i)
			{
				string id = ids[i];
				
				points.Add(id, json[id].AsInt);
			}

			SaveCalls.Call(OnGetPoints, points);
		}
	}
}
