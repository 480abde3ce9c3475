// Stand-in for the Unity engine's objects and components (UnityEngine): plain, only what the game, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            // Unlike Unity, which clones any Object with its whole child hierarchy, this stub
            // casts the original to GameObject, so passing a component throws
            // InvalidCastException. It copies only the root's non-Transform components, not its
            // children.
            GameObject prefab = (GameObject)original, clone = new GameObject(prefab.name + "(Clone)") { tag = prefab.tag };
            foreach (Component c in prefab.components.Where(c => !(c is Transform))) clone.Add(c.CloneFor(clone));
            clone.transform.localScale = prefab.transform.localScale;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// Unity defers destruction to the end of the frame, but this stub acts at once: the object
        /// or component disappears from lookups and compares equal to null on the very next line.
        /// </summary>
        public static void Destroy(Object o) {
            if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); return; }
            GameObject go = (GameObject)o;
            foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
            go.transform.SetParent(null, false);
            go.components.ForEach(x => x.destroyed = true);
            go.destroyed = true;
            GameObject.all.Remove(go);
        }

        public static Object FindObjectOfType(Type type) => GameObject.live.FirstOrDefault(c => type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled));
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => GameObject.live.OfType<T>().ToArray();
    }

    public class GameObject : Object {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        // The components of the active objects.
        internal static IEnumerable<Component> live => all.Where(g => g.activeInHierarchy).SelectMany(g => g.components);
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name, params Type[] componentTypes) {
            this.name = name;
            transform = (Transform)Add(componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            all.Add(this);
            foreach (Type t in componentTypes.Where(t => t != typeof(RectTransform))) Add((Component)Activator.CreateInstance(t));
        }

        internal Component Add(Component c) { c.gameObject = this; components.Add(c); return c; }
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) { activeSelf = value; }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public AudioSource audio => GetComponent<AudioSource>();
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CloneFor(GameObject owner) {
            Component c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            return c;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        public void StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = newParent == null ? scale : Divide(scale, newParent.lossyScale);
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 position {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(x, y, z);
            else rotation = Quaternion.Euler(x, y, z) * rotation;
        }
        /// <summary>
        /// Unity's lookup accepts slash-separated paths to deeper descendants, while this stub
        /// matches only a direct child whose name equals the whole string.
        /// </summary>
        public Transform FindChild(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }

    // Placeholder art: every sprite is one unit square.
    public class Renderer : Behaviour {
        public Bounds bounds => new Bounds(transform.position, new Vector3(transform.lossyScale.x, transform.lossyScale.y, 0));
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // States have no clips here: each one lasts a second.
    public class Animator : Behaviour {
        public RuntimeAnimatorController runtimeAnimatorController;
        string state = "";
        float since;
        public void Play(string stateName) { if (stateName != state) { state = stateName; since = Time.time; } }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { name = state, normalizedTime = Time.time - since };
        /// <summary>
        /// Unlike Unity, which reports the clips playing on the layer, this stub always returns an
        /// empty array and ignores the layer argument.
        /// </summary>
        public AnimationInfo[] GetCurrentAnimationClipState(int layer) => new AnimationInfo[0];
    }

    public struct AnimatorStateInfo {
        public string name;
        public float normalizedTime;
        public bool IsName(string stateName) => name == stateName;
    }

    public struct AnimationInfo { }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        /// <summary>
        /// No sound is produced here. Unlike Unity, isPlaying stays true until Pause is called,
        /// since no clip ever ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip shot) { oneShots.Add(shot); }
    }

    public class CanvasGroup : Behaviour {
        public float alpha = 1;
    }

    // An orthographic camera looking down z.
    public class Camera : Behaviour {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float gravityScale = 1, angularVelocity;
    }

    public abstract class Collider2D : Behaviour {
        internal abstract float worldRadius { get; }
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
        internal override float worldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
    }

    // Plain physics: a box collides as the circle round it.
    public class BoxCollider2D : Collider2D {
        public Vector2 size = Vector2.one;
        internal override float worldRadius => new Vector2(size.x * transform.lossyScale.x, size.y * transform.lossyScale.y).magnitude / 2;
    }

    public class Collision2D {
        public Collider2D collider;
        public Transform transform => collider.transform;
    }
}
