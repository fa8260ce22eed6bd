/*
 * Component-wise Vector3 helpers: adding a scalar to every axis, building a uniform vector,
 * clamping each axis to 0..1, and linear interpolation.
 */
using UnityEngine;

public static class MathUtils
{
    public static Vector3 Add(this Vector3 vector, float addition) {
        return new Vector3(vector.x + addition, vector.y + addition, vector.z + addition);
    }

    public static Vector3 FromFloat(float param) {
        return new Vector3(param, param, param);
    }

    public static Vector3 Clamp01(this Vector3 vector) {
        return new Vector3(Mathf.Clamp01(vector.x), Mathf.Clamp01(vector.y), Mathf.Clamp01(vector.z));
    }

    public static Vector3 Lerp(Vector3 from, Vector3 to, float coeff) {
        // coeff is not clamped, so 2 gives a point past to and -1 a point before from.
        return from + (to - from) * coeff;
    }
}
