/*
 * Extension helpers for Unity Bounds: scaling about the centre by a uniform or per-axis factor,
 * projecting to a 2D Rect, setting min and max to extreme inverted values, and building bounds
 * from two opposite corners given in any order.
 */
using UnityEngine;

public static class BoundsHelper
{
    public static void Scale(ref Bounds b, float value) {
        // Expand adds half the amount to each side, so growing by size*(value-1) gives a final
        // size of size*value with the centre kept; e.g. size 4 and value 1.5 expand by 2, giving
        // size 6.
        Vector3 size = b.size * (value - 1f);
        b.Expand(size);
    }
    
    public static void Scale(ref Bounds b, Vector3 scale) {
        Vector3 size = b.size;
        size.x *= scale.x - 1f;
        size.y *= scale.y - 1f;
        size.z *= scale.z - 1f;
        b.Expand(size);
    }
    
    public static Rect ToRect2D(this Bounds b) {
        return new Rect(b.min.x,
                        b.min.y,
                        b.size.x,
                        b.size.y);
    }

    public static void ResetMinMax(this ref Bounds b) {
        // The two-argument Vector3 constructor leaves z at 0, so only x and y get the extreme
        // values.
        b.SetMinMax(new Vector3(float.MaxValue, float.MaxValue), new Vector3(float.MinValue, float.MinValue));
    }

    public static Bounds Create(Vector3 p1, Vector3 p2) {
        Vector3 size = p2 - p1;
        Vector3 center = p1 + size * 0.5f;
        // Abs lets p2 lie below p1 on any axis; the centre is still the midpoint.
        Vector3 boundsSize = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
        return new Bounds(center, boundsSize);
    }
}
