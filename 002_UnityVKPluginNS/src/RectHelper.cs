/*
 * Extension and ref helpers for Unity Rect: overlap and containment tests, area, growing by a
 * margin or a RectOffset, clamping, union, mirroring about the origin, rounding and scaling.
 * Methods taking ref Rect change the caller's rect in place through the xMin, xMax, yMin and yMax
 * setters. Each setter moves one edge and leaves the opposite edge where it is.
 */
using UnityEngine;

/// <summary>
/// Some techniques of geometric lib are not implemented here:
/// http://rgeomlib.sourceforge.net/class_g_rect.html
/// </summary>
public static class RectHelper {
    /// <summary>
    /// Strict &lt; means rects that only touch count as intersecting; e.g. one.xMax 5 against
    /// other.xMin 5 is not rejected.
    /// </summary>
    public static bool Intersect(this Rect one, Rect other) {
        if(one.xMax < other.xMin) {
            return false;
        }
        
        if(one.yMax < other.yMin) {
            return false;
        }
        
        if(other.xMax < one.xMin) {
            return false;
        }
        
        if(other.yMax < one.yMin) {
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Inclusive on all four sides, so a rect contains itself and any inner rect sharing its edges.
    /// </summary>
    public static bool Contains(this Rect one, Rect other) {
        if(one.xMax < other.xMax) {
            return false;
        }
        
        if(one.yMax < other.yMax) {
            return false;
        }
        
        if(one.xMin > other.xMin) {
            return false;
        }
        
        if(one.yMin > other.yMin) {
            return false;
        }
        
        return true;
    }
    
    public static float GetArea(this Rect r) {
        return r.width * r.height;
    }
    
    /// <summary>
    /// value is the total growth per axis, split over both sides: value 4 moves each edge out by 2,
    /// adding 4 to width and height.
    /// </summary>
    public static void ExpandRect(ref Rect rect, float value) {
        float halfValue = value * 0.5f;
        rect.xMin -= halfValue;
        rect.xMax += halfValue;
        rect.yMin -= halfValue;
        rect.yMax += halfValue;
    }
    
    public static void AddOffset(ref Rect rect, RectOffset offset) {
        rect.xMin -= offset.left;
        rect.xMax += offset.right;
        rect.yMin -= offset.top;
        rect.yMax += offset.bottom;
    }

    /// <summary>
    /// Clamp the in rect by border rect
    /// </summary>
    /// <param name="borderRect">Border rect - rect for clamping</param>
    /// <param name="inOutRect">Input rect - rect to clamp</param>
    public static void Clamp(Rect borderRect, ref Rect inOutRect) {
        // If the rects do not overlap, a min edge ends up beyond its max edge and width or height
        // becomes negative.
        inOutRect.xMin = Mathf.Max(inOutRect.xMin, borderRect.xMin);
        inOutRect.yMin = Mathf.Max(inOutRect.yMin, borderRect.yMin);
        inOutRect.xMax = Mathf.Min(inOutRect.xMax, borderRect.xMax);
        inOutRect.yMax = Mathf.Min(inOutRect.yMax, borderRect.yMax);
    }
    
    public static Rect JoinRects(Rect r1, Rect r2) {
        Rect res = new Rect();
        res.xMin = Mathf.Min(r1.xMin, r2.xMin);
        res.yMin = Mathf.Min(r1.yMin, r2.yMin);
        res.xMax = Mathf.Max(r1.xMax, r2.xMax);
        res.yMax = Mathf.Max(r1.yMax, r2.yMax);
        return res;
    }
    
    /// <summary>
    /// Mirrors about the origin and swaps the edges so min stays below max: x from 2 to 5 becomes
    /// -5 to -2.
    /// </summary>
    public static void Flip(ref Rect r, bool flipX, bool flipY) {
        if (flipX) {
            float temp = -r.xMin;
            r.xMin = -r.xMax;
            r.xMax = temp;
        }
        if (flipY) {
            float temp = -r.yMin;
            r.yMin = -r.yMax;
            r.yMax = temp;
        }
    }
    
    public static void RoundValues(ref Rect rect) {
        rect.xMin = Mathf.Round(rect.xMin);
        rect.yMin = Mathf.Round(rect.yMin);
        rect.xMax = Mathf.Round(rect.xMax);
        rect.yMax = Mathf.Round(rect.yMax);
    }
    
    /// <summary>
    /// Position is scaled as well as size, so scaling is about the origin, not about the rect's
    /// centre.
    /// </summary>
    public static void Scale(ref Rect rect, float sx, float sy) {
        rect.x *= sx;
        rect.y *= sy;
        rect.width *= sx;
        rect.height *= sy;
    }
}
