using UnityEngine;

public static class CameraExtensions {
    // The rectangle round all targets, widened by the paddings on each side.
    public static Rect CalculateTargetsBoundingBox(float paddingLeft, float paddingRight, float paddingTop, float paddingBottom, params Vector2[] targets) {
        float minX = Mathf.Infinity, minY = Mathf.Infinity, maxX = -Mathf.Infinity, maxY = -Mathf.Infinity;
        foreach (Vector2 target in targets) {
            minX = Mathf.Min(minX, target.x);
            minY = Mathf.Min(minY, target.y);
            maxX = Mathf.Max(maxX, target.x);
            maxY = Mathf.Max(maxY, target.y);
        }
        return Rect.MinMaxRect(minX - paddingLeft, minY - paddingBottom, maxX + paddingRight, maxY + paddingTop);
    }

    public static Vector3 CalculateCameraPosition(Rect boundingBox, float z) {
        return new Vector3(boundingBox.center.x, boundingBox.center.y, z);
    }

    // The size that shows the whole box, never below minSize, reached from the camera's present size at the given speed.
    public static float CalculateOrthographicSize(Rect boundingBox, Camera camera, float minSize, float speed) {
        float size = Mathf.Max(minSize, boundingBox.height / 2f, boundingBox.width / 2f / camera.aspect);
        return Mathf.Lerp(camera.orthographicSize, size, Time.deltaTime * speed);
    }
}
