/*
 * Samples a constant-acceleration arc launched from a planet's surface, and computes launch angles
 * that reach a target. Each Iterate overload builds the launch state, finds a start time beyond
 * space0 from the launch point and a stop time short of the second body, then samples evenly
 * spaced times between them, passing each position to a callback or a Trajectory. DerivePosition
 * and DeriveVelocity supply p0 + v·t + ½a·t² and v + a·t, which every time calculation here
 * depends on.
 */
using UnityEngine;

public static class TrajectoryHelper {
    const float minDistance = 0.4f;

    public static Vector3 Iterate(Vector3 planet0, float radius0, float radius1, float angle0, float speed, float gravity, float deltaX, float space0, float space1, int iterations, System.Action<int, Vector3> callback) {
        // Rotates up by angle0 degrees about z; angle0 -90 gives the normal (1,0,0), so speed 5
        // gives velocity (5,0,0).
        Vector3 normal = Quaternion.Euler(0, 0, angle0) * Vector3.up;
        Vector3 velocity = normal * speed;

        Vector3 initialPosition = planet0 + normal * radius0;

        Vector3 acceleration = Vector3.up * gravity;

        // Time needed to cover deltaX horizontally; deltaX 10 at velocity.x 5 gives halfT 2, and a
        // normal with x of 0 makes this a division by zero.
        float halfT = deltaX / velocity.x;

        float startT = CalculateStartT(normal, space0, gravity, velocity);

        // Position and velocity at halfT; with the values above and gravity -10, the offset at t 2
        // is (10,-20,0), and this position is what the method returns.
        Vector3 planetEasePosition = DerivePosition(initialPosition, velocity, acceleration, halfT);
        Vector3 planetVelocity = DeriveVelocity(velocity, acceleration, halfT);

        // Steps back from that point along the reversed velocity by radius1 + space1, then
        // converts the horizontal offset of the result into a time.
        float stopT = CalculateStopT(initialPosition, planetEasePosition, -planetVelocity.normalized, radius1 + space1, planetVelocity);
        for (int i = 0; i < iterations; i++) {
            // Needs at least 2 iterations; with exactly 1 the fraction is 0/0.
            float time = (float)i / (iterations - 1);
            float t = Mathf.Lerp(startT, stopT, time);
            Vector3 position = DerivePosition(initialPosition, velocity, acceleration, t);
            callback(i, position);
        }

        return planetEasePosition;
    }
    public static Vector3 Iterate(Vector3 planet0, float radius0, float radius1, float angle0, float speed, float gravity, float deltaX, float space0, float space1, int iterations, Trajectory _t) {
        Vector3 normal = Quaternion.Euler(0, 0, angle0) * Vector3.up;
        Vector3 velocity = normal * speed;

        Vector3 initialPosition = planet0 + normal * radius0;

        Vector3 acceleration = Vector3.up * gravity;

        float halfT = deltaX / velocity.x;

        float startT = CalculateStartT(normal, space0, gravity, velocity);

        Vector3 planetEasePosition = DerivePosition(initialPosition, velocity, acceleration, halfT);
        Vector3 planetVelocity = DeriveVelocity(velocity, acceleration, halfT);

        float stopT = CalculateStopT(initialPosition, planetEasePosition, -planetVelocity.normalized, radius1 + space1, planetVelocity);

        for (int i = 0; i < iterations; i++) {
            float time = (float)i / (iterations - 1);
            float t = Mathf.Lerp(startT, stopT, time);
            Vector3 position = DerivePosition(initialPosition, velocity, acceleration, t);
            _t.AddPoint(i, position);
        }

        return planetEasePosition;
    }


    static Vector3 DeriveVelocity(Vector3 v0, Vector3 acceleration, float time) {
        return v0 + acceleration * time;
    }

    static Vector3 DerivePosition(Vector3 p0, Vector3 v0, Vector3 acceleration, float time) {
        return p0 + v0 * time + 0.5f * acceleration * time * time;
    }

    static float CalculateStartT(Vector3 normal, float space0, float gravity, Vector3 velocity) {
        float x = normal.x * space0;
        float y = normal.y * space0;

        float a = x / velocity.x;

        // b is the quadratic-formula root of 0.5·gravity·t² + velocity.y·t + y = 0; a negative
        // discriminant makes Sqrt return NaN.
        float b1 = -velocity.y + Mathf.Sqrt(Mathf.Pow(velocity.y, 2) - 4 * (y * gravity * 0.5f));
        float b2 = 2 * gravity * 0.5f;
        float b = b1 / b2;

        // Takes the later of the horizontal time and the vertical time, so the arc begins only
        // after both distances are covered.
        return Mathf.Max(a, b);
    }

    static float CalculateStopT(Vector3 initialPosition, Vector3 planetOrigin, Vector3 normal, float space1, Vector3 velocity) {
        Vector3 stopPoint = planetOrigin + normal * space1;
        float x = stopPoint.x - initialPosition.x;
        float time = x / velocity.x;
        return time;
    }
    public static float GetAngle(float initialVelocity, Vector3 initialPosition, Vector3 targetPosition, bool useHighAngle) {
        Vector3 direction = targetPosition - initialPosition;
        Vector3 dirH = direction;
        dirH.y = 0;
        float distance = dirH.magnitude;
        float dirV = direction.y;

        float a = initialVelocity;
        // Uses the horizontal distance in the x–z plane, the vertical offset and the magnitude of
        // Physics.gravity; the high and low angles use the + and − roots of the launch-angle
        // formula. Example: speed 10, gravity 10 and a target 10 away at the same height give a
        // zero root, so both return 45°.
        float b = Physics.gravity.magnitude;

        float aSquare = a * a;
        float aSquare2 = aSquare * aSquare;
        float distance2 = distance * distance;

        if (useHighAngle) {
            float theta = Mathf.Atan2(
                (aSquare + Mathf.Sqrt(aSquare2 - b * (b * distance2 + 2 * dirV * aSquare))),
                (b * distance));
            return theta * Mathf.Rad2Deg;
        } else {
            float theta = Mathf.Atan2(
                (aSquare - Mathf.Sqrt(aSquare2 - b * (b * distance2 + 2 * dirV * aSquare))),
                (b * distance));
            return theta * Mathf.Rad2Deg;
        }
    }
}
