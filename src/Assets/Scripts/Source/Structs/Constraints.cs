/// <summary>
/// Paired minimum and maximum bounds for speed, scale, distance, angle and an integer cap.
/// </summary>
public struct Constraints {
    public float minSpeed;
    public float maxSpeed;
    public float minScale;
    public float maxScale;
    public float minDist;
    public float maxDist;
    public float minAngle;
    public float maxAngle;
    public int minCap;
    public int maxCap;
}
