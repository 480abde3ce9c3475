using UnityEngine;

public static class MathExtensions {
    public static float map(float value, float fromMin, float fromMax, float toMin, float toMax) {
        return (value - fromMin) / (fromMax - fromMin) * (toMax - toMin) + toMin;
    }

    // A random value between min and max: a skew below 1 leans towards max, above 1 towards min.
    public static float SkewedRandomRange(this float min, float max, float skew) {
        return min + (max - min) * Mathf.Pow(Random.value, skew);
    }

    // Always negative: an angle that turns up towards +x.
    public static float InverseAbs(this float value) {
        return -Mathf.Abs(value);
    }
}
