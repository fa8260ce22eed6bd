/*
 * Builds client-side predicted actions before the server answers. Skill uses take their line from
 * a message table set by SetMessages, and cheats are chosen by the shop item's effect. For petards
 * the expected score is computed from the current scores of the other players.
 */
using SimpleJSON;
using System.Text.RegularExpressions;

namespace ShowLogic {
    public class TVShowPredictions {
        protected JSONNode _messages;

        public void Clear() {
            _messages = null;
        }

        public void SetMessages(JSONNode a_json) {
            _messages = a_json;
        }

        public virtual TVShowUseSkillAction CreateUseSkillAction(int a_showRound, int a_skillID) {
            TVShowUseSkillAction action = new TVShowUseSkillAction();
            // The player message is looked up by this round and skill.
            action.StartPrediction(a_skillID, Singleton<User>.instance.playerData.id, GetMessage(a_showRound, a_skillID));

            return action;
        }

        public TVShowPlayerAction CreateCheatAction(int a_cheatID) {
            SuperAction superAction = Shop.Instance.GetConsumableById(a_cheatID) as SuperAction;
            // Effects not handled below return null.
            switch (superAction.effect) {
                case SuperAction.EEffect.score:
                    //Проверяем, не процентная ли эффективность
                    if (superAction.effectValue.IndexOf('%') >= 0) {
                        TVShowScoreIncreaseAction increaseAction = new TVShowScoreIncreaseAction();
                        increaseAction.StartPrediction(Singleton<User>.instance.playerData.id);
                        return increaseAction;
                    }

                    // Plain values parse as an int score, so '50' predicts +50.
                    TVShowScoreAddAction addScoreAction = new TVShowScoreAddAction();
                    addScoreAction.StartPrediction(Singleton<User>.instance.playerData.id, int.Parse(superAction.effectValue));
                    return addScoreAction;

                case SuperAction.EEffect.kill:
                    TVShowEnemyKillAction killAction = new TVShowEnemyKillAction();
                    killAction.StartPrediction(Singleton<User>.instance.playerData.id);
                    return killAction;

                case SuperAction.EEffect.petard:
                    TVShowPetardAction petardAction = new TVShowPetardAction();
                    // The pattern must match digits at the very start: '30%' yields '30', which
                    // becomes a power of 0.3.
                    Regex regFirstInteger = new Regex(@"\d*");
                    float petardPower = float.Parse(regFirstInteger.Match(superAction.effectValue).Value);
                    petardPower /= 100f;
                    int scoreAdd = CalculateAddScore(petardPower);

                    petardAction.StartPrediction(
                        Singleton<User>.instance.playerData.id, petardPower, scoreAdd);

                    return petardAction;
            }
            return null;
        }

        /// <summary>
        /// Sums each other player's score times the power, truncated to int per player: scores 100,
        /// 50, 40 with the user at index 0 and power 0.3 give 15 + 12 = 27.
        /// </summary>
        private int CalculateAddScore(float a_petardPower) {
            int playerID = Singleton<TVShow>.instance.GetPlayerIndexById(Singleton<User>.instance.playerData.id);
            int totalScoreAdd = 0;
            for (int i = 0; i < Singleton<TVShow>.instance.playerScore.Length; i++) {
                if (i != playerID) {
                    totalScoreAdd += (int)(Singleton<TVShow>.instance.playerScore[i] * a_petardPower);
                }
            }

            return totalScoreAdd;
        }

        /// <summary>
        /// Rounds are 1-based, so round 1 of skill 2 reads _messages["2"][0].
        /// </summary>
        private string GetMessage(int a_showRound, int a_skillID) {
            return (string)_messages[a_skillID.ToString()][a_showRound - 1];
        }
    }
}
