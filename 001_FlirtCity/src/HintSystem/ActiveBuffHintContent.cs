/*
 * Fills a buff hint with the buff's label and one parameter row per stat, plus one more when the
 * duration is positive. The pool of rows created under the grid grows as needed and never shrinks.
 * BuffParameter.UpdateParams gets the whole pool, the stats and the duration, and then the grid is
 * laid out again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HintSystem {

    public class ActiveBuffHintContent: BaseHintContent {

        public UILabel nameLabel;
        public BuffParameter buffParamPrefab;
        public UIGrid paramContainer;

        List<BuffParameter> m_Params;

        private const int MAX_PARAMS_COUNT = 3;

        protected override void init() {
            m_Params = new List<BuffParameter>();
        }

        public override void Show(BaseHintInfo info) {
            // Show expects a BuffHintInfo; with any other info the cast gives null and the next
            // line throws.
            BuffHintInfo _info = info as BuffHintInfo;
            nameLabel.text = _info.buff.label;
            updateParameters(_info.buff);
        }
    
        private void updateParameters(Consumable data) {
            int count = data.GetStatsCount();
            if( data.duration > 0 ) count++;
            while(count > m_Params.Count) {
                BuffParameter param = GameObjectUtils.AddChild<BuffParameter>(paramContainer.gameObject, buffParamPrefab);
                m_Params.Add(param);
            }
            BuffParameter.UpdateParams(m_Params, data.stats, data.duration);
            paramContainer.Reposition();
        }
    }
}
