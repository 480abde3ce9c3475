/*
 * Runs the player's jump loop. Pressing while on a planet squats and stops that planet's spin;
 * releasing launches along the player's local up. Landing on a body without the Fireball tag
 * parents the player to it until the next jump. Hitting a Fireball-tagged body ends the run.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {

	private bool OnPlanet;
	private Rigidbody2D rb;

    Animator _Animator;
    BoxCollider2D _Collider;

    Rect PauseRect {
        get {
            // Screen coordinates start at the bottom left, so this is a 100 by 80 strip near the
            // top-right corner; clicks inside it are ignored.
            return new Rect(Screen.width - 100, Screen.height - 100, 100, 80);
        }
    }

	void Start () {
		rb = gameObject.GetComponent<Rigidbody2D>();
        _Animator = gameObject.GetComponent<Animator>();
        _Collider = gameObject.GetComponent<BoxCollider2D>();
	}

    public void Init(){
        OnPlanet = false;
        ToggleCollider(true);
    }

	void Update () {
        if(!Game.instance._IsRunning || Game.instance.IsDead() || PauseRect.Contains(Input.mousePosition)){
            return;
        }
	
		if(Input.GetMouseButtonDown(0) && OnPlanet && !Game.instance.paused){ // squat
			if(_Animator) _Animator.Play("Squat");
			if(Game.instance.GetCurrentPlanet() != null) Game.instance.GetCurrentPlanet().PauseRotation();
		}
		
	    if(Input.GetMouseButtonUp(0) && OnPlanet && !Game.instance.paused){
			if(_Animator) _Animator.Play("Jump");
		
			transform.parent = null;
			rb.gravityScale = 1f;

			if(Game.instance.GetCurrentPlanet() != null) Game.instance.GetCurrentPlanet().ResumeRotation();
			
			Jump();
		} 
		
		// While parented, the player rides the planet's rotation with physics held still and faces
		// away from its centre. Directly above gives angle 90 and rotation 0.
		if(OnPlanet && transform.parent != null){
			if(!Input.GetMouseButton(0) && _Animator) _Animator.Play("Breathe");
			rb.gravityScale = 0f;
			rb.velocity = Vector2.zero;
			rb.angularVelocity = 0f;
			
			Vector3 dir = transform.position - transform.parent.position;
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Euler (0, 0, angle - 90); 
			Debug.DrawRay(transform.position, dir, Color.red);
		} else {

            Vector3 v = rb.velocity;
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
            // Skipped at zero velocity, so the player keeps its last heading.
            if(rb.velocity != Vector2.zero) transform.rotation = Quaternion.Euler(0, 0, angle - 90);
		}
	}
	
	void Jump(){
		OnPlanet = false;
		
		// Launch speed is 12.4 units per second along the current facing, which points away from
		// the planet.
		Vector2 jmp =  transform.TransformDirection(Vector3.up) * 12.4f;
        rb.velocity = jmp;

		// The collider, off since landing, is enabled again 0.15 s after launch, so no contact
		// registers in the first moments of flight.
		StartCoroutine(CollisionFix());
        Game.instance.audio.PlayOneShot(Game.instance.visuals.JumpSound);
    }
	
	void OnCollisionEnter2D (Collision2D collision) {
        Debug.Log("Collision ... ");
		if(collision.transform.tag == "Fireball"){
			Debug.Log("On Planet");
            ToggleCollider(false);
			Game.instance.Die(true);
			return;
		}
		
		// Runs once per flight; the collider then stays off until CollisionFix after the next
		// jump.
		if(!OnPlanet){ // First instance of landing on a planet
            _Collider.enabled = false;
			Game.instance.OnPlanetLand();
			OnPlanet = true;
			transform.parent = collision.transform;
		}
	}

	IEnumerator CollisionFix(float duration = 0.15f){
        ToggleCollider(false);
        yield return new WaitForSeconds(duration);
        ToggleCollider(true);
	}

    public void ToggleCollider(bool on){
        _Collider.enabled = on;
    }
}
