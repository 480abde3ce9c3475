/*
 * Builds a spinning collectible sprite at runtime, copying the sprite and animator controller from
 * a prefab and parenting it under the scene object named "_Atom Holder". It is not a
 * MonoBehaviour, so its owner must call Update each frame for it to spin, and call DestroyMe to
 * remove it.
 */
using UnityEngine;

public class Atom
{
    public int value = 0;
    public bool collected = false;

    private GameObject myGO;
    private Transform myTransform;
    private AtomType _AtomType;
    private float speed;

    public Atom(int _value, Vector2 _position, float size, GameObject _prefab,  AtomType _atomType)
    {
        myGO = new GameObject("Atom_");
        myGO.AddComponent<SpriteRenderer>().sprite = _prefab.GetComponent<SpriteRenderer>().sprite;
        myGO.AddComponent<Animator>().runtimeAnimatorController = _prefab.GetComponent<Animator>().runtimeAnimatorController;
        myTransform = myGO.transform;
        // With a NaN coordinate the object is still created, but position, scale and parent stay
        // at their defaults, and value and type stay unset.
        if (!float.IsNaN(_position.x) && !float.IsNaN(_position.y))
        {
            myTransform.position = _position;
            myTransform.localScale = new Vector3(size, size, 1);
            myTransform.SetParent(GameObject.Find("_Atom Holder").transform);
            myTransform.Rotate(0, 0, Random.Range(0.0f, 360.0f));
            _AtomType = _atomType;
            value = _value;
        }
        speed = Random.Range(-20.0f, 20.0f);
    }

    public void Update()
    {
        // Unity's null comparison treats a destroyed transform as null, so spinning stops after
        // DestroyMe.
        if (myTransform == null) return;
        float rotation = speed * Time.deltaTime;
        myTransform.Rotate(0.0f, 0.0f, rotation, Space.Self);
        
    }

    public void DestroyMe()
    {
        GameObject.Destroy(myGO);
    }

    public AtomType GetAtomType()
    {
        return _AtomType;
    }

    public Vector2 GetPosition()
    {
        return myTransform == null ? Vector2.zero : new Vector2(myTransform.position.x, myTransform.position.y);
    }

    public Transform GetTransform()
    {
        return myTransform;
    }

    public GameObject GetGameObject()
    {
        return myGO;
    }

}
