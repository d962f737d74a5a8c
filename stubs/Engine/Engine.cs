// Stand-in for the engine's player loop: the host-facing class StandIn.Engine runs frames, sends the
// engine's messages by reflection, loads scenes through the host's builders, copies objects for
// Instantiate, destroys at the end of the frame, runs coroutines and the main thread's
// SynchronizationContext, and keeps every exception a message threw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        /// <summary>The fixed step of every frame, in seconds.</summary>
        public const float FixedStep = 0.02f;

        /// <summary>The host's builder of each scene, by scene name.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        /// <summary>The scene names in build order; a scene's buildIndex is its place here.</summary>
        public static string[] SceneNames = new string[0];

        /// <summary>Every exception a message, coroutine or posted callback threw, in order.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>How many touches the screen has now; the host sets it.</summary>
        public static int TouchCount;

        internal static int frame;
        internal static string activeScene = "";
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static string pendingScene;
        private static bool loading;
        private static int creations;
        private static MainThreadContext context = new MainThreadContext();

        /// <summary>Destroys everything, clears time, input, prefs and scenes, and installs the main
        /// thread's SynchronizationContext on the calling thread.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.destroyed)
                {
                    if (InScene(go))
                    {
                        DestroyNow(go);
                    }
                    else
                    {
                        Forget(go);
                    }
                }
            }
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            SceneBuilders.Clear();
            SceneNames = new string[0];
            Exceptions.Clear();
            keys.Clear();
            TouchCount = 0;
            frame = 0;
            activeScene = "";
            pendingScene = null;
            loading = false;
            PlayerPrefs.Open(null);
            RenderSettings.skybox = null;
            PhysicsWorld.Clear();
            context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>Where PlayerPrefs are kept; setting it reads the file if it exists.</summary>
        public static string PlayerPrefsPath
        {
            get { return PlayerPrefs.path; }
            set { PlayerPrefs.Open(value); }
        }

        public static string ActiveSceneName => activeScene;

        /// <summary>Marks a built object as an asset (a prefab): it gets no messages and is not found;
        /// Instantiate brings copies of it into the scene.</summary>
        public static GameObject Asset(GameObject go)
        {
            go.isAsset = true;
            return go;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        /// <summary>Gives an animator a state: its name, how long it lasts (0: until something else
        /// is entered), the state that follows, and its behaviours. The first state is the entry.</summary>
        public static void AddAnimatorState(Animator animator, string name, float length = 0f, string next = null, params StateMachineBehaviour[] behaviours)
        {
            animator.AddState(name, length, next, behaviours);
        }

        /// <summary>Every active object of the loaded scene (kept objects included), in creation order.</summary>
        public static List<GameObject> ActiveSceneObjects()
        {
            // Walks down the active hierarchies of the scene's roots (an asset is skipped whole),
            // then puts the objects back in creation order.
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (go.transform.parent == null && !go.isAsset)
                {
                    AddActive(go, list);
                }
            }
            list.Sort((a, b) => a.creation.CompareTo(b.creation));
            return list;
        }

        private static void AddActive(GameObject go, List<GameObject> list)
        {
            if (go.activeFlag && !go.destroyed)
            {
                list.Add(go);
                foreach (Transform child in go.transform.children)
                {
                    AddActive(child.gameObject, list);
                }
            }
        }

        /// <summary>Loads a scene at once: what is not kept is destroyed, the host's builder runs, and
        /// the new objects wake (Awake, OnEnable) once the whole scene exists.</summary>
        public static void LoadScene(string name)
        {
            ProcessDestroys();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.destroyed && !go.keepOnLoad)
                {
                    if (go.isAsset)
                    {
                        Forget(go);
                    }
                    else
                    {
                        DestroyNow(go);
                    }
                }
            }
            objects.RemoveAll(o => o.destroyed);
            activeScene = name;
            // When no builder exists, this stub has already destroyed the old scene and renamed
            // the active scene before it reports, whereas Unity only logs an error and leaves the
            // current scene loaded.
            if (!SceneBuilders.TryGetValue(name, out Action build))
            {
                Report(new InvalidOperationException("Scene '" + name + "' couldn't be loaded: the host has no builder for it"), "SceneManager.LoadScene");
                return;
            }
            int first = creations;
            loading = true;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Report(e, "building scene " + name);
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.creation > first && InScene(go) && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb)
                        {
                            Wake(mb);
                        }
                    }
                }
            }
            ProcessDestroys();
        }

        /// <summary>Runs frames: Start where due, FixedUpdate, physics contacts, Update, posted
        /// callbacks, coroutines, animators, LateUpdate; then destroys and a requested scene load.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            frame++;
            RunStarts();
            // In this stub, FixedUpdate runs exactly once per frame, always standing for FixedStep
            // of game time, while Unity runs it zero, one or several times per rendered frame,
            // depending on how much time has passed.
            Broadcast("FixedUpdate");
            PhysicsWorld.Simulate(ActiveSceneObjects());
            RunStarts();
            Broadcast("Update");
            context.RunPosted();
            RunCoroutines();
            foreach (GameObject go in ActiveSceneObjects())
            {
                foreach (Animator animator in go.GetComponents<Animator>())
                {
                    if (animator.enabled)
                    {
                        animator.Tick(FixedStep);
                    }
                }
            }
            Broadcast("LateUpdate");
            ProcessDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>Runs a handler of the game's that the host calls for a typed command (a button's
        /// onClick, an input field's change, a touch), as the engine's event system would: an
        /// exception it throws is reported like one from a message.</summary>
        public static void Handle(Action handler, string where)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Report(e, where);
            }
        }

        internal static void Report(Exception e, string where)
        {
            Console.Error.WriteLine("Exception in " + where + ": " + e);
            Exceptions.Add(e);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        internal static void Register(GameObject go)
        {
            go.creation = ++creations;
            objects.Add(go);
        }

        internal static bool InScene(GameObject go) => !go.destroyed && !go.root.isAsset;

        // ---------------- messages ----------------

        private static MethodInfo Method(Type type, string name, int arguments)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == arguments)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        internal static void Send(MonoBehaviour mb, string name, object argument)
        {
            MethodInfo m = Method(mb.GetType(), name, 1) ?? Method(mb.GetType(), name, 0);
            if (m != null)
            {
                Invoke(mb, m, name, m.GetParameters().Length == 1 ? new[] { argument } : null);
            }
        }

        internal static void Call(MonoBehaviour mb, string name, object argument = null)
        {
            MethodInfo m = Method(mb.GetType(), name, argument == null ? 0 : 1);
            if (m != null)
            {
                Invoke(mb, m, name, argument == null ? null : new[] { argument });
            }
        }

        private static void Invoke(MonoBehaviour mb, MethodInfo m, string name, object[] arguments)
        {
            try
            {
                m.Invoke(mb, arguments);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, mb.GetType().Name + "." + name + " on " + mb.go.name);
            }
        }

        private static void Broadcast(string name)
        {
            foreach (GameObject go in ActiveSceneObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.onEnableCalled && !mb.destroyed && go.activeInHierarchy)
                    {
                        Call(mb, name);
                    }
                }
            }
        }

        private static void RunStarts()
        {
            foreach (GameObject go in ActiveSceneObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.onEnableCalled && !mb.started && !mb.destroyed && go.activeInHierarchy)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
                }
            }
        }

        internal static void SendToObject(GameObject go, string name, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && go.activeInHierarchy)
                {
                    Call(mb, name, argument);
                }
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        private static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                WakeTree(child.gameObject);
            }
        }

        private static void SleepTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SleepTree(child.gameObject);
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (loading || !InScene(go))
            {
                return;
            }
            if (nowActive)
            {
                WakeTree(go);
            }
            else
            {
                SleepTree(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && !loading && !mb.destroyed && InScene(mb.go) && mb.go.activeInHierarchy)
            {
                if (mb.enabled)
                {
                    Wake(mb);
                }
                else if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && !loading && InScene(c.go) && c.go.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e, "coroutine of " + co.owner.GetType().Name + " on " + co.owner.go.name);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            object yielded = co.routine.Current;
            co.waitingFor = yielded as Coroutine;
            co.resumeFrame = frame + 1;
            if (yielded is WaitForSeconds wait)
            {
                // In this stub, WaitForSeconds is counted in frames of FixedStep rather than in
                // Unity's scaled game time: 6 s gives 6 / 0.02 = 300, less 0.0001 is 299.9999,
                // rounded up to 300, so the coroutine resumes 300 frames later; the small
                // subtraction stops a float result just above a whole number from adding a frame.
                co.resumeFrame = frame + Math.Max(1, (int)Math.Ceiling(wait.seconds / FixedStep - 1e-4));
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                }
                else if (frame >= co.resumeFrame && (co.waitingFor == null || co.waitingFor.done))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------------- destroy ----------------

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.root.keepOnLoad = true;
            }
        }

        private static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            objects.RemoveAll(o => o.destroyed);
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                if (InScene(go) && go.activeInHierarchy)
                {
                    SleepTree(go);
                }
                DestroyTree(go);
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                    if (mb.awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else if (!(o is Component))
            {
                o.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        // Drops an asset without messages.
        private static void Forget(GameObject go)
        {
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children)
            {
                Forget(child.gameObject);
            }
        }

        // ---------------- instantiate ----------------

        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? pose) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // This stub copies only game objects and components, while Unity's Instantiate
                // also copies other objects, such as a ScriptableObject or a Material.
                throw new ArgumentException("The Object you want to instantiate is null or not a game object or component.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy = CloneTree(source, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map);
            }
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            if (pose.HasValue)
            {
                t.position = pose.Value.position;
                t.rotation = pose.Value.rotation;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            if (!loading && InScene(copy) && copy.activeInHierarchy)
            {
                WakeTree(copy);
            }
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.activeFlag = source.activeFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        // Copies what the engine would keep of a component: every field of the engine's own types,
        // and the public or [SerializeField] fields of the game's; inner references point at the copies.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField)))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    if (!array.GetType().GetElementType().IsValueType)
                    {
                        for (int i = 0; i < array.Length; i++)
                        {
                            arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                        }
                    }
                    return arrayCopy;
                case UnityEngine.Events.UnityEventBase unityEvent:
                    return unityEvent.Copy();
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
                default:
                    // In this stub, any other reference value, such as an instance of a
                    // [Serializable] class or a Dictionary, is shared by the original and the
                    // copy, whereas Unity serializes a [Serializable] class field and gives the
                    // copy its own instance.
                    return value;
            }
        }

        /// <summary>The main thread's context: what is posted runs in the frame loop, and an exception
        /// there (one escaping an async void method, say) is written to stderr and kept.</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> posted = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (posted)
                {
                    posted.Enqueue((d, state));
                }
            }

            /// <summary>
            /// In this stub, Send runs the callback at once on whatever thread calls it, whereas
            /// Unity's context, when called off the main thread, queues the callback and blocks
            /// until the main thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;

            internal void RunPosted()
            {
                int count;
                lock (posted)
                {
                    count = posted.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback d, object state) item;
                    lock (posted)
                    {
                        item = posted.Dequeue();
                    }
                    try
                    {
                        item.d(item.state);
                    }
                    catch (Exception e)
                    {
                        Report(e, "a posted callback");
                    }
                }
            }
        }
    }
}
