/*
 * Partitions a rectangular area into one cell per input rectangle, so each cell holds its
 * rectangle. The constructor can first merge overlapping rectangles. It wraps each one in an
 * AreaPiece and recursively splits the area at gaps between the rectangles' projections. Each
 * Region sorts its pieces' edges on both axes and widens the outermost pieces' borders to its own
 * edges. It then cuts along the first gap found, x before y, and recurses into both halves. When a
 * region holds one piece, or no gap exists, recursion stops; the widened borders are the result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace math {
public class AreaSplit {
	private List<AreaPiece>	m_Pieces;
	private Rect			m_Area;
	
	/// <summary>
	/// With joinIntersections, each rectangle absorbs every later one it overlaps into their
	/// bounding rect, and the absorbed one is removed from the caller's list; --j keeps j on the
	/// element that shifted into the freed slot.
	/// </summary>
	private AreaSplit(Rect area, List<Rect> rectangles, bool joinIntersections) {
		for(int i=0; i<rectangles.Count; ++i) {
			for( int j=i+1; j<rectangles.Count; ++j) {
				if( joinIntersections ) {
					if( RectHelper.Intersect(rectangles[i], rectangles[j]) ) {
						rectangles[i] = RectHelper.JoinRects(rectangles[i], rectangles[j]);
						rectangles.RemoveAt(j);
						--j;
					}
				}
			}
		}
		m_Pieces = new List<AreaPiece>(rectangles.Count);
		m_Area = area;
		
		for(int i=0; i<rectangles.Count; ++i) {
			m_Pieces.Add(new AreaPiece(rectangles[i]));
		}

		// Splitting runs during construction; afterwards each piece's borders holds its cell while
		// includedRect keeps the input rect.
		Region rootRegion = new Region(m_Area, m_Pieces);
		rootRegion.Split();
	}

	public static List<AreaPiece> Split(Rect area, List<Rect> rectangles, bool joinIntersections) {
		AreaSplit split = new AreaSplit(area, rectangles, joinIntersections);
		return split.m_Pieces;
	}

	/// <summary>
	/// Compiled only when RUN_TEST is defined. It sums the pieces' border areas to compare with the
	/// whole area, which should match when the cells tile it.
	/// </summary>
	[Conditional("RUN_TEST")]
	private void test() {
		float sumArea = 0;
		for(int i=0; i<m_Pieces.Count; ++i ) {
            sumArea += RectHelper.GetArea(m_Pieces[i].borders);
		}
        bool success = Mathf.Approximately(sumArea,
		                                   RectHelper.GetArea(m_Area));
		UnityEngine.Debug.Log("[AreaSplit] Test successfully passed. Sum area: " + sumArea);
	}
	
	/// <summary>
	/// includedRect is the input rect, used for sorting and for sorting pieces into sub-regions;
	/// borders starts equal to it and is widened by each Region level.
	/// </summary>
	public class AreaPiece {
        public Rect			borders;
		
		public AreaPiece(Rect incRect) { 
			borders = incRect;
			includedRect = incRect;
		}

		public Rect includedRect { get; private set; }
		
		public override string ToString() {
			return string.Format("[AreaPiece: borders={0}" + 
			                     "  includedRect={1}]", 
			                     borders, 
			                     includedRect);
		}
	}

	/// <summary>
	/// One edge coordinate tagged with its piece; CompareTo orders edges ascending along one axis.
	/// </summary>
	private class RectCoord : IComparable<RectCoord> {
		private float m_Coord;
		
		public RectCoord(AreaPiece ap, float coord) { 
			areaPiece = ap;
			m_Coord = coord;
		}
		
		public AreaPiece areaPiece { get; private set; }

        public int CompareTo(RectCoord other)
        {
			if(other.m_Coord < m_Coord) {
				return 1;
			}
			if(other.m_Coord > m_Coord) {
				return -1;
			}
			return 0;
		}
		
		public float GetCenterWith(RectCoord other) {
			return (m_Coord + other.m_Coord) * 0.5f;
		}
	}
	
	private class Region {
		private Rect		m_Area;
		private List<RectCoord> m_CoordsX;
		private List<RectCoord> m_CoordsY;
		private List<AreaPiece> m_Pieces;
		
		public Region(Rect area, List<AreaPiece> pieces) {
			m_Area = area;
			m_Pieces = pieces;

            m_CoordsX = new List<RectCoord>(m_Pieces.Count * 2);
			m_CoordsY = new List<RectCoord>(m_Pieces.Count * 2);

			for(int i=0; i<pieces.Count; ++i) {
				m_CoordsX.Add(new RectCoord(m_Pieces[i], m_Pieces[i].includedRect.xMin));
				m_CoordsX.Add(new RectCoord(m_Pieces[i], m_Pieces[i].includedRect.xMax));
				m_CoordsY.Add(new RectCoord(m_Pieces[i], m_Pieces[i].includedRect.yMin));
				m_CoordsY.Add(new RectCoord(m_Pieces[i], m_Pieces[i].includedRect.yMax));
            }
            
            m_CoordsX.Sort();
			m_CoordsY.Sort();

			// The piece with the lowest min edge and the one with the highest max edge have their
			// borders pushed out to this region's edges. Repeated at every recursion level, this
			// widens each piece to fill its cell.
			int last = m_CoordsX.Count - 1;
			m_CoordsX[0].areaPiece.borders.xMin = area.xMin;
			m_CoordsX[last].areaPiece.borders.xMax = area.xMax;
			
			m_CoordsY[0].areaPiece.borders.yMin = area.yMin;
			m_CoordsY[last].areaPiece.borders.yMax = area.yMax;
        }
        
		/// <summary>
		/// Example: area 0..10 on both axes, A with x 1..3 and B with x 6..8. The x gap ends at
		/// index 1, so the cut is at (3+6)/2 = 4.5. A gets cell x 0..4.5 and B gets x 4.5..10, both
		/// spanning y 0..10, for a total area of 45+55 = 100.
		/// </summary>
		public void Split() {
			if(m_Pieces.Count == 1) {
				return;
			}
			
			int splitIndex = findSplitIndex(m_CoordsX);
			
			SplitLine splitLine = new SplitLine();
			// findSplitIndex never returns 0, because the first edge always opens a piece, so > 0
			// means an x gap was found; otherwise y is tried.
			splitLine.isX = splitIndex > 0;
			if( !splitLine.isX ) {
                splitIndex = findSplitIndex(m_CoordsY);
            }
			// No gap on either axis means the pieces' projections chain together on both axes;
			// recursion stops and borders keep what earlier levels set.
			if( splitIndex < 0 ) {
				return;
			}
            splitLine.coord = getSlitCoord(splitLine.isX ? m_CoordsX : m_CoordsY, splitIndex);
			
			Rect lArea = new Rect(m_Area );
			Rect rArea = new Rect(m_Area);
			
            if( splitLine.isX ) {
				lArea.xMax = splitLine.coord;
				rArea.xMin = splitLine.coord;
			} else {
				lArea.yMax = splitLine.coord;
				rArea.yMin = splitLine.coord;
			}
			
			createNewRegion(lArea);
			createNewRegion(rArea);
		}
		
		/// <summary>
		/// Each piece lies wholly on one side of a gap line, so both halves get at least one piece,
		/// and the new Region's first and last coordinate lookups have entries.
		/// </summary>
		private int createNewRegion(Rect area) {
			List<AreaPiece> pieces = new List<AreaPiece>();
			for(int i=0; i<m_Pieces.Count; ++i) {
				if(RectHelper.Contains(area, m_Pieces[i].includedRect) ) {
					pieces.Add(m_Pieces[i]);
                }
            }
            Region region = new Region(area, pieces);
            region.Split();
            return pieces.Count;
        }
        
		/// <summary>
		/// Walks the sorted edges, adding a piece at its first edge and removing it at its second;
		/// when none is open, index i closes a group and a gap follows before i+1. The last edge is
		/// never visited, so a single group spanning everything gives -1.
		/// </summary>
		private int findSplitIndex(List<RectCoord> coords) {
			List<AreaPiece> result = new List<AreaPiece>();
			for(int i=0, count = coords.Count - 1; i<count; ++i) {
				int indexOf = result.IndexOf(coords[i].areaPiece);
				if( indexOf >= 0) {
					result.RemoveAt(indexOf);
					if(result.Count == 0) {
						return i;
					}
				} else {
					result.Add(coords[i].areaPiece);
                }
            }
            return -1;
        }
        
		/// <summary>
		/// The cut runs midway between the edge closing a group and the next edge, e.g. 3 and 6
		/// give 4.5.
		/// </summary>
		private float getSlitCoord(List<RectCoord> coords, int index) {
			return coords[index].GetCenterWith(coords[index + 1]);
		}

		private class SplitLine {
			public bool isX;
			public float coord;
        }
    }
}
}
