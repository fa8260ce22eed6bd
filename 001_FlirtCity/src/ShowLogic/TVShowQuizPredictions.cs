using System;
using System.Collections.Generic;
using SimpleJSON;

namespace ShowLogic
{
	/// <summary>
	/// Predictions for the quiz: per skill and round the messages are an object of phrase id to
	/// phrase, and the player picks one of them.
	/// </summary>
	public class TVShowQuizPredictions : TVShowPredictions
	{
		readonly Func<string, int, string> mReplacePlayerName;
		readonly Func<int> mGetUserIndex;

		public TVShowQuizPredictions(Func<string, int, string> replacePlayerName, Func<int> getUserIndex)
		{
			mReplacePlayerName = replacePlayerName;
			mGetUserIndex = getUserIndex;
		}

		public QuizUseSkillAction CreateUseSkillAction(int showRound, int skillID, string messageIndex)
		{
			QuizUseSkillAction action = new QuizUseSkillAction();
			action.StartPrediction(skillID, Singleton<User>.instance.playerData.id, GetMessage(showRound, skillID, messageIndex));
			return action;
		}

		/// <summary>
		/// The phrase with the player's name in place of #NAME; empty when there is none.
		/// </summary>
		public string GetMessage(int showRound, int skillID, string messageIndex)
		{
			JSONNode phrases = GetPhrases(showRound, skillID);
			if (phrases == null || string.IsNullOrEmpty(messageIndex) || !JsonUtils.HasKey(phrases, messageIndex))
				return string.Empty;

			string message = (string)phrases[messageIndex];
			int userIndex = mGetUserIndex();
			return userIndex < 0 ? message : mReplacePlayerName(message, userIndex);
		}

		public string[] GetMessagesIds(int showRound, int skillID)
		{
			List<string> ids = new List<string>();
			JSONClass phrases = GetPhrases(showRound, skillID) as JSONClass;
			if (phrases != null)
			{
				foreach (KeyValuePair<string, JSONNode> pair in phrases)
				{
					ids.Add(pair.Key);
				}
			}
			return ids.ToArray();
		}

		/// <summary>
		/// Rounds start at 1, the messages array at 0.
		/// </summary>
		JSONNode GetPhrases(int showRound, int skillID)
		{
			if (_messages == null || showRound < 1)
				return null;

			JSONNode rounds = _messages[skillID.ToString()];
			if (rounds == null || showRound > rounds.Count)
				return null;
			return rounds[showRound - 1];
		}
	}
}
