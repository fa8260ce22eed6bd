/*
 * Turns a skill use into a predicted action plus a server request, with a quiz variant that first
 * asks the player to pick a phrase. The base UseSkill does nothing while actions are pending;
 * otherwise it builds the action through GetUseSkillAction and sends it through SendToServer, and
 * both steps can be overridden. The quiz subclass's UseSkill only stores the skill and turn and
 * shows the phrase buttons; ChoosePhrase then runs the base flow with the chosen index. When
 * points arrive, the buttons stay up for HIDE_DELAY seconds, then hide, and the action is marked
 * ready.
 */
using System;
using Show.Network;

namespace ShowLogic {
	public class QuizShowUseSkillBehaviour : TVShowUseSkillBehaviour {
		private const float HIDE_DELAY = 2.5f;
		private TVShowQuizPredictions mQuizPredictions;
		private int mLastSkillID;
		private int mLastShowTurn;
		private string mLastMessageIndex;
		
		private QuizUseSkillAction _lastAction;

		public event Action<bool> OnUpdatePhraseBtns;
		public event Action<SimpleJSON.JSONClass> OnGetPoints;
		public bool showPhraseBtns { get; private set;}

		public QuizShowUseSkillBehaviour(TVShowActions actions, TVShowPredictions predictions, TVShowServerOperations serverOperations) : base(actions, predictions, serverOperations) {
			mQuizPredictions = predictions as TVShowQuizPredictions;
			showPhraseBtns = false;
		}

		public override void Clear() {
			base.Clear();
			ClearLastAction();
			ClearTimer();
		}

		public override void UseSkill(int skillID, int showTurn) {
			// Clearing the hide timer keeps an earlier scheduled hide from closing the new phrase
			// buttons.
			ClearTimer();
			mLastSkillID = skillID;
			mLastShowTurn = showTurn;
			showPhraseBtns = true;
			SaveCalls.Call( OnUpdatePhraseBtns, showPhraseBtns );
		}

		public void ChoosePhrase(string index) {
			mLastMessageIndex = index;
			base.UseSkill(mLastSkillID, mLastShowTurn);
		}
		
		protected override TVShowPlayerAction GetUseSkillAction(int skillID, int showTurn) {
			// The previous action's handler is detached first so only the newest action reports
			// points, and the new action carries the phrase index set by ChoosePhrase.
			ClearLastAction();
			_lastAction = mQuizPredictions.CreateUseSkillAction(showTurn, skillID, mLastMessageIndex);
			_lastAction.OnGetPoints += OnGetPointsHandler;
			return _lastAction;
		}
		
		protected override void SendToServer(int skillID) {
			// The server gets the phrase index prefixed by a minus sign, not the skill id.
			mTVShowServerOperations.UseSkill("-" + mLastMessageIndex);
		}
		
		public int GetLastSkill()
		{return mLastSkillID;}

		void ClearLastAction() {
			if ( _lastAction != null ) {
				_lastAction.OnGetPoints -= OnGetPointsHandler;
				_lastAction = null;
			}
		}

		void ClearTimer() {
			Timer.instance.Remove( OnHideCallback );
		}

		void OnHideCallback() {
			showPhraseBtns = false;
			_lastAction.MarkAsReady();
			SaveCalls.Call( OnUpdatePhraseBtns, showPhraseBtns );
		}

		void OnGetPointsHandler( SimpleJSON.JSONClass json ) {
			SaveCalls.Call( OnGetPoints, json );
			ClearTimer();
			Timer.instance.AddDelayCall( OnHideCallback, HIDE_DELAY );
		}
	}

	public class TVShowUseSkillBehaviour {
		
		protected TVShowActions mActions;
		protected TVShowPredictions mPredictions;
		
		protected TVShowServerOperations mTVShowServerOperations;
		
		public TVShowUseSkillBehaviour(TVShowActions actions, TVShowPredictions predictions, TVShowServerOperations serverOperations) {
			mActions = actions;
			mPredictions = predictions;
			mTVShowServerOperations = serverOperations;
		}

		public virtual void Clear() {
			
		}

		public virtual void UseSkill(int skillID, int showTurn) {
			if ( mActions.hasActions ) 
				return;
			
			TVShowPlayerAction a = GetUseSkillAction(skillID, showTurn);
			mActions.SetPredictedAction(a);
			SendToServer( skillID );
		}
		
		protected virtual TVShowPlayerAction GetUseSkillAction(int skillID, int showTurn) {
			return mPredictions.CreateUseSkillAction(showTurn, skillID);
		}
		
		protected virtual void SendToServer(int skillID) {
			mTVShowServerOperations.UseSkill( skillID );
		}
		
	}
}
