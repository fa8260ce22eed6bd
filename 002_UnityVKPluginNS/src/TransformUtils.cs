/*
 * Converts points and bounds between transforms' local spaces or between cameras, and adds
 * Transform extensions that set single position, scale and rotation components while keeping the
 * rest. Bounds conversion routes every corner through one point converter, then rebuilds an
 * axis-aligned box from them.
 */
using UnityEngine;

public static class TransformUtils
{
    /// <summary>
    /// Преобразовать точку из одних координат в другие.
    /// </summary>
    public static Vector3 ConvertPoint(Vector3 p, Transform fromTrans, Transform toTrans)
    {
        // Maps p from fromTrans's local space into world space, then into toTrans's local space.
        p = fromTrans.TransformPoint(p);
        return toTrans.InverseTransformPoint(p);
    }

    public static Vector3 ConvertPoint(Vector3 p, Camera fromCam, Camera toCam)
    {
        // The screen point's z, the depth in front of fromCam, is reused as the distance in front
        // of toCam.
        var screenP = fromCam.WorldToScreenPoint(p);
        return toCam.ScreenToWorldPoint(screenP);
    }

    /// <summary>
    /// Преобразовать границы из одних координат в другие.
    /// </summary>
    public static Bounds ConvertBounds(Bounds b, Transform fromTrans, Transform toTrans)
    {
        return ConvertCorners(b, p => ConvertPoint(p, fromTrans, toTrans));
    }

    /// <summary>
    /// Преобразовать границы из локальных координат в локальные координаты другого объекта.
    /// </summary>
    public static Bounds ConvertBounds(Bounds b, Transform toTrans)
    {
        // InverseTransformPoint maps each corner from world space into toTrans's local space.
        return ConvertCorners(b, toTrans.InverseTransformPoint);
    }

    /// <summary>
    /// Bounds around all eight converted corners, so a rotation or a negative scale keeps min below
    /// max.
    /// </summary>
    private static Bounds ConvertCorners(Bounds b, System.Func<Vector3, Vector3> convert)
    {
        // Corner 0, all minimums, seeds min and max so the loop handles only corners 1 to 7.
        var min = convert(b.min);
        var max = min;
        for (var i = 1; i < 8; i++)
        {
            // Bits 1, 2 and 4 of i pick max for x, y and z; e.g. i = 5 gives (max.x, min.y,
            // max.z), and i = 7 is b.max.
            var c = new Vector3((i & 1) != 0 ? b.max.x : b.min.x, (i & 2) != 0 ? b.max.y : b.min.y, (i & 4) != 0 ? b.max.z : b.min.z);
            c = convert(c);
            min = Vector3.Min(min, c);
            max = Vector3.Max(max, c);
        }
        b.SetMinMax(min, max);
        return b;
    }

    /// <summary>
    /// Puts the transform under the parent object on the parent's layer, at unit scale.
    /// </summary>
    public static void AddTo(this Transform t, GameObject parent)
    {
        // Assigning parent keeps the world position, while localScale is then forced to one
        // relative to the new parent.
        t.parent = parent.transform;
        t.gameObject.layer = parent.layer;
        t.localScale = Vector3.one;
    }

    public static void Reset(this Transform t)
    {
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale    = Vector3.one;
    }

    public static void SetRotation2D(this Transform t, float rot)
    {
        // Replaces the whole rotation, dropping any x or y tilt.
        t.localRotation = Quaternion.Euler(0, 0, rot);
    }

    public static void SetPos2D(this Transform t, float x, float y)
    {
        // Position is a struct copy, so it is edited and written back; z stays as it was.
        var v = t.localPosition;
        v.x   = x;
        v.y   = y;
        t.localPosition = v;
    }

    public static void SetGlobalPos2D(this Transform t, float x, float y)
    {
        var v = t.position;
        v.x   = x;
        v.y   = y;
        t.position = v;
    }

    public static void Scale(this Transform t, float value)
    {
        // Multiplies all three axes, z included.
        t.localScale *= value;
    }

    public static void Flip(this Transform t, bool flipX, bool flipY)
    {
        // Sign comes from the flag alone, so repeated calls are idempotent; e.g. x = -2 with flipX
        // false becomes 2.
        var scale = t.localScale;
        if (flipX) {
            scale.x = -Mathf.Abs(scale.x);
        }
        else {
            scale.x = Mathf.Abs(scale.x);
        }

        if (flipY) {
            scale.y = -Mathf.Abs(scale.y);
        }
        else {
            scale.y = Mathf.Abs(scale.y);
        }

        t.localScale = scale;
    }

    public static void SetScaleX(this Transform t, float value)
    {
        var scale = t.localScale;
        scale.x   = value;
        t.localScale = scale;
    }

    public static void SetScaleY(this Transform t, float value)
    {
        var scale = t.localScale;
        scale.y   = value;
        t.localScale = scale;
    }

    public static void SetScaleXY(this Transform a_t, float a_value)
    {
        SetScaleXY(a_t, a_value, a_value);
    }

    public static void SetScaleXY(this Transform a_t, float a_x, float a_y)
    {
        var scale = a_t.localScale;
        scale.x   = a_x;
        scale.y   = a_y;
        a_t.localScale = scale;
    }

    public static void SetPosX(this Transform t, float value)
    {
        var pos = t.localPosition;
        pos.x   = value;
        t.localPosition = pos;
    }

    public static void SetGlobalPosX(this Transform t, float value)
    {
        var pos = t.position;
        pos.x   = value;
        t.position = pos;
    }

    public static void SetPosY(this Transform t, float value)
    {
        var pos = t.localPosition;
        pos.y   = value;
        t.localPosition = pos;
    }

    public static void SetGlobalPosY(this Transform t, float value)
    {
        var pos = t.position;
        pos.y   = value;
        t.position = pos;
    }

    public static void SetPosZ(this Transform t, float value)
    {
        var pos = t.localPosition;
        pos.z   = value;
        t.localPosition = pos;
    }

    public static int GetHierarchyDepth(this Transform t)
    {
        var result = 0;
        // The root counts as 0 and its direct child as 1.
        while (t.parent != null)
        {
            t = t.parent;
            result++;
        }

        return result;
    }
}
