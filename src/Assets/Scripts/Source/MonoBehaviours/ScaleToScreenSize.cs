/*
 * Stretches a renderer to fill the main orthographic camera's view and can fade a SpriteRenderer's
 * alpha toward random targets. Start sizes it once, OnDrawGizmos resizes it in the editor when the
 * game is not playing, and Update resizes it on each frame only when update is set.
 */
using UnityEngine;

public class ScaleToScreenSize : MonoBehaviour {

    public bool isOrtho;
    public bool update;
    public bool animateAlpha;

    private SpriteRenderer sr;
    private float targetAlpha;
    private float speed;
    private float currentA;
    private Color lastCol;

    void Start() {
        ScaleScreenInit();
        lastCol = new Color(1, 1, 1, 1);
        RandomiseMe();
        sr = GetComponent<SpriteRenderer>();
    }
    void OnDrawGizmos() {
        if (Application.isPlaying) {
            return;
        }
        ScaleScreen();
    }
    void Update() {
        if (update) ScaleScreen();

        if (!animateAlpha) return;

        if (! IsApproximately(currentA, targetAlpha, 0.1f)) {
            // Blends from the last colour toward white at targetAlpha by speed·smoothDeltaTime,
            // which also pushes RGB to white; once alpha is within 0.1 of the target, a new target
            // and speed are drawn.
            sr.color = Color.Lerp(lastCol, new Color(1, 1, 1, targetAlpha), speed * Time.smoothDeltaTime);
        } else {
            RandomiseMe();
        }

        lastCol = sr.color;
        currentA = sr.color.a;
    }

    void RandomiseMe() {
        targetAlpha = Random.Range(0.1f, 1f);
        speed = Random.Range(0.2f, 0.7f);
    }

    bool IsApproximately(float a, float b, float tolerance) {
        return Mathf.Abs(a - b) < tolerance;
    }

    void ScaleScreen() {
        // Resets the scale first so the bounds give the unscaled size. Example: orthographicSize 5
        // on a 1920×1080 screen gives a 17.78×10 view, so 2×2 bounds scale to about (8.89,5,0.1)
        // before the 5% enlargement.
        transform.localScale = new Vector3(1, 1, 1);
        float width = GetComponent<Renderer>().bounds.size.x;
        float height = GetComponent<Renderer>().bounds.size.y;
        float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        Vector3 s = new Vector3(worldScreenWidth / width, worldScreenHeight / height, 0.1f);
        transform.localScale = s * 1.05f;
    }
    void ScaleScreenInit() {
        transform.localScale = new Vector3(1, 1, 1);
        float width = GetComponent<Renderer>().bounds.size.x;
        float height = GetComponent<Renderer>().bounds.size.y;
        float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        Vector3 s = new Vector3(worldScreenWidth / width, worldScreenHeight / height, 0.1f);
        s = isOrtho ? s * 2 : s;
        transform.localScale = s;
    }
}
