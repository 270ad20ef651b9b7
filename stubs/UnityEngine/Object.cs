// Stand-in for the Unity engine: Object, GameObject and the component base classes, with the
// members the game's scripts call. Messages (Awake, OnEnable, Update, ...) are sent by Engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Engine.Copy(original, null, original.transform.position, original.transform.eulerAngles);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.Copy(original, null, position, rotation.eulerAngles);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Engine.Copy(original, parent, position, rotation.eulerAngles);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        /// <summary>
        /// A destroyed object still compares unequal to null, because Object here overloads no ==.
        /// In Unity, a destroyed object equals null.
        /// </summary>
        internal bool destroyed;
        private bool _active = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return _active; }
        }

        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// In the scene: not destroyed and not under a prefab. Only these get messages.
        /// </summary>
        internal bool inScene
        {
            get
            {
                Transform root = transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                return !destroyed && !root.gameObject.isPrefab;
            }
        }

        public void SetActive(bool value)
        {
            if (_active == value)
            {
                return;
            }
            List<GameObject> tree = Engine.Tree(this);
            bool[] before = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++)
            {
                before[i] = tree[i].activeInHierarchy;
            }
            _active = value;
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy != before[i])
                {
                    Engine.ActiveChanged(tree[i], !before[i]);
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && inScene && activeInHierarchy)
            {
                Engine.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// This object and its children, active ones only.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in Engine.Tree(this))
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in gameObject.components)
                {
                    if (component is T match)
                    {
                        found.Add(match);
                    }
                }
            }
            return found.ToArray();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>
        /// Calls the method of that name on every script of this object, private ones too.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A name that no script defines is skipped silently, whereas Unity's default
            // RequireReceiver option logs an error.
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Engine.Send(behaviour, methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it sends neither OnEnable nor OnDisable, unlike
        /// Unity's enabled property. Update and Start only look at it when a frame runs.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened;
        internal bool started;
        internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();

        /// <summary>
        /// Runs the routine to its first yield now, then on from frame to frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // This starts the routine even when the object is inactive, whereas Unity refuses with
            // an error in that case.
            Engine.Routine running = new Engine.Routine(routine);
            routines.Add(running);
            Engine.Step(this, running);
        }
    }

    /// <summary>
    /// Waits in game time: forever while Time.timeScale is 0.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HideInInspector : System.Attribute
    {
    }
}
