/*
 * Moves the object back and forth between points a set height above and below its start, easing
 * toward the current target each physics step and turning toward it. Within 0.5 units of the
 * target it switches to the other point.
 */
using DG.Tweening;
using UnityEngine;

public class FireBall : MonoBehaviour
{
    Vector2 start;
    Vector2 end;

    bool pingPong;
    Vector2 target;
    float speed = 1.4f;

	// Use this for initialization
	void Start ()
	{
	    Init(4f);
	}

    public void Init(float _height)
    {
        Vector2 pos = transform.position;
        start = new Vector2(pos.x, pos.y + _height);
        end = new Vector2(pos.x, pos.y - _height);

        // The first Flip turns pingPong on, so the ball heads for the upper point first.
        Flip();

        Vector3 diff = new Vector2(target.x - transform.position.x, target.y - transform.position.y);
        diff.Normalize();
        float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, rot_z + 90));
    }


    public void Flip()
    {
        pingPong = !pingPong;
        target = pingPong
            ? start
            : end;
    }

    void FixedUpdate()
    {
        Vector2 diff = new Vector2(target.x - transform.position.x,target.y - transform.position.y);
        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, angle + 90)),
            10*Time.deltaTime);

        // Each step Lerp covers a fixed fraction of the remaining gap: with a 0.02 s physics step,
        // 1.4 × 0.02 gives 2.8 percent. The ball slows near the end and never quite arrives, so
        // the 0.5 threshold is what turns it around.
        transform.position = Vector2.Lerp(transform.position, target, Time.deltaTime*speed);
        if (Vector2.Distance(transform.position, target) < 0.5f)
        {
            Flip();
        }
    }

    public void KillMe()
    {
        Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(start, end);
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(target, 0.2f);
    }


}
