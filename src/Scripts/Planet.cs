/*
 * Wraps one planet: a sprite GameObject with a circle collider, spun about Z each Update at a
 * speed that can be paused and restored. Position and size are kept from construction; rotation
 * never moves the object, so GetPosition stays the spawn point.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class Planet {
	
	private Vector2 position;
	private float size;
	/// <summary>
	/// cachedSpeed keeps the constructor speed so ResumeRotation can restore it after PauseRotation
	/// zeroes speed.
	/// </summary>
	private float speed, cachedSpeed;
	private GameObject myGO;
    private Transform myTransform;
	public bool currentPlanet;
	
	private bool clockwise = true;
	
	// Used to create the first planet
	public Planet(Vector2 _position, float _size, float _speed, Sprite sprite){
		position = _position;
		size = _size;
		cachedSpeed = speed = _speed;

		myGO = new GameObject("Planet_");
        var sr = myGO.AddComponent<SpriteRenderer>();
        sr.sprite = sprite;
        var cl = myGO.AddComponent<CircleCollider2D>();
        // The radius is in local units and grows with localScale, which is set to size.
        cl.radius = 0.95f;
		
		myTransform = myGO.transform;
		myTransform.position = _position;
		myTransform.localScale = new Vector3(size, size, 1f);

        // About four in five planets made with this constructor spin clockwise.
        clockwise = Random.value < 0.8f;
	}
	
	public Planet(Vector2 _position, float _size, float _speed, bool _cw, Sprite sprite){
		position = _position;
		size = _size;
		cachedSpeed = speed = _speed;
		
		myGO = new GameObject("Planet_");
        var sr = myGO.AddComponent<SpriteRenderer>();
        sr.sprite = sprite;
        var cl = myGO.AddComponent<CircleCollider2D>();
        cl.radius = 0.95f;
		
		myTransform = myGO.transform;
		myTransform.position = _position;
		myTransform.localScale = new Vector3(size, size, 1f);
        clockwise = _cw;
	}

    public void PauseRotation(){
        speed = 0;
    }

    public void ResumeRotation(){
        speed = cachedSpeed;
    }

	public void Update(){
        // Once the GameObject is destroyed Unity's null check on the Transform is true, and the
        // update is skipped.
        if(myTransform == null) return;
        // A negative Z rotation turns clockwise; e.g. speed 60 turns 1 degree in a 1/60 s frame.
        float rot = clockwise ? -speed * Time.deltaTime : speed * Time.deltaTime;
		myTransform.Rotate(0, 0, rot);
	}
	
	public void DebugDraw(){
        if(myTransform == null) return;

		Vector3 fwd = myTransform.TransformDirection(Vector3.up) * 1.5f;
		Debug.DrawRay (myTransform.position, fwd, Color.green);

		Gizmos.color = currentPlanet ? Color.green : Color.red;
		DebugExtension.DrawCircle(position, Vector3.back, Gizmos.color, size);
	}

    public void DestroyMe(){
        GameObject.Destroy(myGO);
    }
	
	public Vector2 GetPosition(){
		return position;
	}
	
	public float GetSize(){
		return size;
	}
	
	public Transform GetTransform(){
		return myTransform;
	}
	
	public GameObject GetGameObject(){
		return myGO;
	}
}
