/*
 * Samples a quadratic Bézier curve through three stored control points at pointCount evenly spaced
 * parameter values, including both ends.
 */
using UnityEngine;

public class QuadraticBezier {
    public Vector3[] points = new Vector3[3];

    int pointCount;

    public QuadraticBezier(int _pointCount, Vector3 start, Vector3 middle, Vector3 end) {
        pointCount = _pointCount;
        points[0] = start;
        points[1] = middle;
        points[2] = end;
    }

    public Vector3[] GetSplinePoints() {
        Vector3[] splinePoints = new Vector3[pointCount];

        Vector3 p0 = points[0];
        Vector3 p1 = points[1];
        Vector3 p2 = points[2];

        for (int i = 0; i < pointCount; i++) {
            // pointCount 3 gives t = 0, 0.5 and 1, and the middle point is 0.25·p0 + 0.5·p1 +
            // 0.25·p2; a pointCount of 1 gives 0/0.
            float t = i / (pointCount - 1.0f);
            Vector3 B = (1 - t) * (1 - t) * p0 + 2 * (1 - t) * t * p1 + t * t * p2;
            splinePoints[i] = B;
        }
        
        return splinePoints;
    }
}
