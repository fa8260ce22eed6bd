/*
 * Covers a rectangular area with sliced-sprite views around highlighted rectangles. SetArea must
 * run first: it places the component at the area's corner and keeps a zero-origin copy of the
 * area. Highlight converts each hole's global bounds into this local space, passes the area and
 * holes to AreaSplit.Split, and sizes one view per returned piece. Views are pooled: extra ones
 * are created as needed and surplus ones are hidden, never destroyed.
 */
using System.Collections.Generic;

using UnityEngine;

namespace tutorial {
    public class TutorialHole : MonoBehaviour {
        public FillSlicedSprite ViewPrefab;

        private Rect m_Area;
        private Vector3 m_Pos;

        private List<FillSlicedSprite> m_Views;

        public void Highlight(List<CommandViewData.HoleData> data) {
            if (m_Views == null) {
                m_Views = new List<FillSlicedSprite>();
            }

            var holeRects = new List<Rect>();
            for (int i = 0; i < data.Count; ++i) {
                holeRects.Add(convertToHoleRect(data[i]));
            }

            var split = math.AreaSplit.Split(m_Area, holeRects, true);

            // add needed views
            while (split.Count > m_Views.Count) {
                var view = gameObject.AddChild(ViewPrefab);
                m_Views.Add(view);
            }

            for (int i = 0; i < split.Count; ++i) {
                var view = m_Views[i];
                view.gameObject.SetActive(true);

                var bordersRect = split[i].borders;
                RectHelper.RoundValues(ref bordersRect);
                view.width = (int)bordersRect.width;
                view.height = (int)bordersRect.height;
                // Rects here grow downward after the flip in convertToHoleRect, so y is negated
                // for the y-up local position.
                view.transform.localPosition = new Vector3(bordersRect.x, -bordersRect.y);

                var includedRect = split[i].includedRect;
                // Makes the included rect relative to the piece's corner, e.g. borders at (100,50)
                // and included at (120,60) give centerPos (20,10).
                includedRect.x -= bordersRect.x;
                includedRect.y -= bordersRect.y;
                view.centerPos = includedRect;
                view.Reset();
            }

            // Hides views left over from an earlier call that had more pieces, so stale pieces do
            // not stay on screen.
            for (int i = split.Count; i < m_Views.Count; ++i) {
                m_Views[i].gameObject.SetActive(false);
            }
        }

        public void SetArea(Rect area) {
            m_Pos = new Vector3(area.x, area.y, 0);
            transform.localPosition = m_Pos;

            m_Area = area;
            // The component itself sits at the area's corner, so the stored area starts at the
            // local origin.
            m_Area.x = 0;
            m_Area.y = 0;
        }

        private Rect convertToHoleRect(CommandViewData.HoleData vData) {
            // expecting UI bounds
            var bounds = TransformUtils.ConvertBounds(vData.globalBounds, transform);
            var worldRect = BoundsHelper.ToRect2D(bounds);
            RectHelper.Flip(ref worldRect, false, true);

            // An offset takes precedence, and expand is ignored whenever an offset is set.
            if (vData.offset != null) {
                RectHelper.AddOffset(ref worldRect, vData.offset);
            } else {
                RectHelper.ExpandRect(ref worldRect, vData.expand);
            }

            return worldRect;
        }
    }
}
