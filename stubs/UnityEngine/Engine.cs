// Stand-in for the Unity engine: the host's part, which scripts never call. It runs frames (Start,
// fixed steps, Update, coroutines, Time), sends messages by name, copies objects for Instantiate,
// presses a key, pauses the app, keeps prefabs out of the scene, sets serialized fields as a scene
// file would, and clears the scene between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _keysPressed = new HashSet<KeyCode>();
        private static double _gameTime;
        private static double _realTime;
        private static double _fixedTime;
        private static int _frame;

        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            internal readonly IEnumerator body;
            internal double wakeGame;
            internal double wakeReal;
            internal int frame;

            internal Routine(IEnumerator body)
            {
                this.body = body;
            }
        }

        /// <summary>
        /// One frame of dt real seconds: Start, the fixed steps that fit, Update, then coroutines.
        /// </summary>
        public static void Frame(float dt = 1f / 60f)
        {
            _frame++;
            keysDown = _keysPressed;
            _keysPressed = new HashSet<KeyCode>();
            Time.unscaledDeltaTime = dt;
            _realTime += dt;
            float scaled = dt * Time.timeScale;

            StartAll();
            _fixedTime += scaled;
            // Every fixed step that fits in the frame runs, however large dt is, whereas Unity
            // limits how far a frame can catch up with Time.maximumDeltaTime.
            while (_fixedTime >= FixedStep - 1e-6)
            {
                _fixedTime -= FixedStep;
                Time.deltaTime = FixedStep;
                foreach (MonoBehaviour behaviour in Behaviours())
                {
                    if (IsLive(behaviour))
                    {
                        Send(behaviour, "FixedUpdate", null);
                    }
                }
                foreach (GameObject gameObject in Live())
                {
                    // Bodies only fall and move here: no contacts are found or resolved, unlike
                    // Unity's physics step.
                    gameObject.GetComponent<Rigidbody>()?.Step(FixedStep);
                }
            }

            Time.deltaTime = scaled;
            _gameTime += scaled;
            StartAll();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (IsLive(behaviour))
                {
                    Send(behaviour, "Update", null);
                }
            }
            foreach (GameObject gameObject in Live())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        foreach (Routine routine in behaviour.routines.ToArray())
                        {
                            if (routine.frame != _frame && routine.wakeGame <= _gameTime && routine.wakeReal <= _realTime)
                            {
                                Step(behaviour, routine);
                            }
                        }
                    }
                }
            }
            keysDown.Clear();
        }

        /// <summary>
        /// Frames of dt for the given real seconds.
        /// </summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (double time = dt; time <= seconds + 1e-6; time += dt)
            {
                Frame(dt);
            }
        }

        /// <summary>
        /// The key is down during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            _keysPressed.Add(key);
        }

        /// <summary>
        /// The app goes to the background (true) or comes back (false).
        /// </summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Send(behaviour, "OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// Keeps the object and its children out of the scene, to be copied by Instantiate.
        /// </summary>
        public static GameObject MakePrefab(GameObject gameObject)
        {
            gameObject.isPrefab = true;
            return gameObject;
        }

        /// <summary>
        /// Sets a field, private ones too, as the scene file sets a serialized field.
        /// </summary>
        public static void Set(Object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, Fields);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        public static void Seed(int seed)
        {
            Random.generator = new System.Random(seed);
        }

        /// <summary>
        /// Empties the scene and starts time, keys and the random numbers over.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject gameObject in objects)
            {
                gameObject.destroyed = true;
            }
            objects.Clear();
            keysDown.Clear();
            _keysPressed.Clear();
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            Time.unscaledDeltaTime = 0f;
            _gameTime = 0;
            _realTime = 0;
            _fixedTime = 0;
            Seed(0);
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject> { root };
            for (int i = 0; i < tree.Count; i++)
            {
                foreach (Transform child in tree[i].transform.children)
                {
                    tree.Add(child.gameObject);
                }
            }
            return tree;
        }

        internal static List<GameObject> Live()
        {
            return objects.FindAll(gameObject => gameObject.inScene && gameObject.activeInHierarchy);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in Live())
            {
                foreach (Component component in gameObject.components)
                {
                    if (component is MonoBehaviour behaviour && behaviour.enabled)
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            return behaviours;
        }

        private static bool IsLive(MonoBehaviour behaviour)
        {
            GameObject gameObject = behaviour.gameObject;
            return behaviour.enabled && gameObject.inScene && gameObject.activeInHierarchy && gameObject.components.Contains(behaviour);
        }

        private static void StartAll()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.started && IsLive(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start", null);
                }
            }
        }

        /// <summary>
        /// Awake the first time, then OnEnable: for a script whose object is active in the scene.
        /// </summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awakened)
            {
                behaviour.awakened = true;
                Send(behaviour, "Awake", null);
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Send(behaviour, "OnEnable", null);
            }
        }

        internal static void ActiveChanged(GameObject gameObject, bool active)
        {
            if (!gameObject.inScene)
            {
                return;
            }
            foreach (Component component in gameObject.components.ToArray())
            {
                if (!(component is MonoBehaviour behaviour))
                {
                    continue;
                }
                if (active && gameObject.activeInHierarchy)
                {
                    Wake(behaviour);
                }
                else if (!active)
                {
                    behaviour.routines.Clear();
                    if (behaviour.enabled && behaviour.awakened)
                    {
                        Send(behaviour, "OnDisable", null);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the script's method of that name, declared in its class or a base, private too.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string methodName, object value)
        {
            Type type = behaviour.GetType();
            if (!_methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (Type declaring = type; method == null && declaring != typeof(MonoBehaviour); declaring = declaring.BaseType)
                {
                    method = declaring.GetMethod(methodName, Fields);
                }
                _methods[(type, methodName)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                // The script's exception reaches the caller and ends the frame here, whereas Unity
                // logs it and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// Runs the routine to its next yield and notes what it waits for.
        /// </summary>
        internal static void Step(MonoBehaviour behaviour, Routine routine)
        {
            routine.frame = _frame;
            // An exception thrown inside the routine also reaches the caller, where Unity logs it
            // and ends only that coroutine.
            if (!routine.body.MoveNext() || !behaviour.routines.Contains(routine))
            {
                behaviour.routines.Remove(routine);
                return;
            }
            object wait = routine.body.Current;
            // Only WaitForSeconds and WaitForSecondsRealtime delay. Any other yielded value
            // resumes next frame after Update, a yielded IEnumerator included, which Unity would
            // run as a nested coroutine.
            routine.wakeGame = wait is WaitForSeconds seconds ? _gameTime + seconds.seconds : 0;
            routine.wakeReal = wait is WaitForSecondsRealtime realtime ? _realTime + realtime.seconds : 0;
        }

        /// <summary>
        /// Instantiate: copies the object with its children and components. A reference in the copy
        /// to something inside the original points at the copy's counterpart. Engine components keep
        /// all their state; a script keeps its serialized fields (public or [SerializeField]), as a
        /// scene copy does.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent, Vector3 position, Vector3 angles)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, (Component)pair.Value, map);
                }
            }
            copy.transform.SetParent(parent, false);
            copy.transform.position = position;
            copy.transform.eulerAngles = angles;
            foreach (GameObject gameObject in Tree(copy))
            {
                if (gameObject.activeInHierarchy)
                {
                    ActiveChanged(gameObject, true);
                }
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.layer = original.layer;
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component added = (Component)Activator.CreateInstance(component.GetType());
                added.gameObject = copy;
                copy.components.Add(added);
                map[component] = added;
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool isScript = from is MonoBehaviour;
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour))
                {
                    continue;
                }
                bool isEngine = type.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo field in type.GetFields(Fields))
                {
                    bool serialized = !field.IsInitOnly
                        && (field.IsPublic || field.IsDefined(typeof(SerializeField)));
                    if (!isScript || isEngine || serialized)
                    {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object reference)
            {
                return map.TryGetValue(reference, out Object copy) ? copy : reference;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Other reference values, such as instances of [Serializable] classes, end up shared
            // by the original and the copy, whereas Unity's Instantiate gives the copy its own
            // instances.
            return value;
        }

        /// <summary>
        /// Destroys a GameObject (the scripts destroy no single component).
        /// </summary>
        internal static void Destroy(Object obj)
        {
            // Destruction is immediate and sends no OnDestroy, whereas Unity defers it to the end
            // of the frame. A component passed here fails this cast, whereas Unity can destroy a
            // single component.
            GameObject gameObject = (GameObject)obj;
            gameObject.SetActive(false);
            gameObject.transform.SetParent(null, false);
            foreach (GameObject destroyed in Tree(gameObject))
            {
                destroyed.destroyed = true;
                objects.Remove(destroyed);
            }
        }
    }
}
