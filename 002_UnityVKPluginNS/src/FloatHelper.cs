/*
 * Approximate equality for colours and vectors. Each extension packs both values' components into
 * one array, and EqualFloats compares the first half with the second half, element by element,
 * with Mathf.Approximately. RunTest only builds sample values and logs a start and an end message.
 */
using UnityEngine;

public static class FloatHelper {
    public static bool EqualColor(this Color c1, Color c2) {
        return EqualFloats(c1.r, c1.g, c1.b, c1.a, c2.r, c2.g, c2.b, c2.a);
    }
    
    public static bool EqualVector3(this Vector3 v1, Vector3 v2) {
        return EqualFloats(v1.x, v1.y, v1.z, v2.x, v2.y, v2.z);
    }
    
    private static bool EqualFloats(params float[] values) {
        // Half the length is the stride: a Vector3 pair gives six values and offset 3, so x is at
        // index 0 against index 3, y at 1 against 4, and z at 2 against 5.
        int offset = values.Length / 2;
        for(int i = 0; i<offset; ++i) {
            if( !Mathf.Approximately(values[i], values[i + offset]) ) {
                return false;
            }
        }
        return true;
    }
    
    public static void RunTest() {
        Debug.Log("[FloatHelper] run test");
        float f = 0.4499f;
        float ff = f / 100f / 0.01f;

        Color c = new Color(0.51f, 0.51f, 0.51f, 0.51f);
        Color cc = c / 0.99f * 0.99f;
        cc *= 0.95f;

        Vector3 v = new Vector3(0.99f, 0.99f, 0.99f);
        Vector3 vv = v * 1.000001f;
        vv *= 0.95f;

        Debug.Log("[FloatHelper] test completed" );
    }
}
