/*
 * Pi constants and an unclamped Lerp; step 1.5 from 0 to 2 gives 3.
 */
using UnityEngine;

public static class MathHelper {
    public const float Pi = Mathf.PI;
    public const float HalfPi = Pi / 2f;

    public static float Lerp(float from, float to, float step) {
        return (to - from) * step + from;
    }
}
