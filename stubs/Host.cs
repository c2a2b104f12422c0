// The host program's part of the Unity engine stand-in, not the engine's API: it keeps the one world
// of game objects, runs their lifecycle, coroutines and frames as the engine does, registers scenes and
// Resources assets, loads scenes, presses the button and gives a test a clean world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<string, Object>> resources = new List<KeyValuePair<string, Object>>();
        internal static bool assetMode;
        internal static string pendingScene;

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Func<bool>> updaters = new List<Func<bool>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int hold;

        public static string ActiveScene { get; private set; }

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Objects made in build are assets: outside every scene, with no lifecycle and no
        /// physics, and they survive scene loads.</summary>
        public static void BuildAssets(Action build)
        {
            assetMode = true;
            try
            {
                build();
            }
            finally
            {
                assetMode = false;
            }
        }

        /// <summary>Makes an asset loadable through Resources.LoadAll by the folders of its path.</summary>
        public static void AddResource(string path, Object asset)
        {
            resources.Add(new KeyValuePair<string, Object>(path, asset));
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the named scene; its
        /// objects get Awake and OnEnable after the build returns.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keep)
                {
                    DestroyNow(go);
                }
            }

            ActiveScene = name;
            Debug.Log("[scene] " + name);
            hold++;
            try
            {
                scenes[name]();
            }
            finally
            {
                hold--;
            }

            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component component in go.components.ToArray())
                {
                    Refresh(component);
                }
            }
        }

        public static void Play(float seconds)
        {
            // Play counts whole frames of a fixed Time.deltaTime, rounded, so a duration under
            // half a frame plays none. In Unity, frame lengths vary instead.
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Press()
        {
            Input.downFrame = Time.frameCount + 1;
        }

        public static void Release()
        {
            Input.upFrame = Time.frameCount + 1;
        }

        /// <summary>Destroys every object, kept ones too, and drops what is pending; saved data stays.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }

            destroyQueue.Clear();
            routines.Clear();
            updaters.Clear();
            pendingScene = null;
            QuitRequested = false;
            // Reseeds Random with a fixed seed so that runs repeat; Unity seeds its generator
            // differently on each launch.
            Random.generator = new System.Random(1);
            Social.Reset();
            Heyzap.HZIncentivizedAd.viewerSkips = false;
            Purchasing.UnityPurchasing.approvesPurchases = false;
        }

        /// <summary>One frame: Start, physics, Update, coroutines, LateUpdate, then destruction and scene
        /// loads.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.now += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            }

            // Physics steps exactly once per frame here. Unity runs fixed physics steps at their
            // own rate, which can mean none or several in one frame.
            Physics.Step();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.live && behaviour.started)
                {
                    Call(behaviour, "Update", null);
                }
            }

            RunRoutines();
            foreach (Func<bool> updater in updaters.ToArray())
            {
                if (!updater())
                {
                    updaters.Remove(updater);
                }
            }

            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.live && behaviour.started)
                {
                    Call(behaviour, "LateUpdate", null);
                }
            }

            while (destroyQueue.Count > 0)
            {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in queued)
                {
                    DestroyNow(obj);
                }
            }

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>Runs the updater each frame until it returns false.</summary>
        internal static void EachFrame(Func<bool> updater)
        {
            updaters.Add(updater);
        }

        internal static IEnumerable<GameObject> Active()
        {
            return objects.Where(go => go.activeInHierarchy).ToArray();
        }

        private static MonoBehaviour[] Behaviours()
        {
            return objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>().ToArray();
        }

        /// <summary>Gives a behaviour the Awake, OnEnable and OnDisable that its state now calls for.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Transform transform in go.transform.Subtree())
            {
                foreach (Component component in transform.gameObject.components.ToArray())
                {
                    Refresh(component);
                }
            }
        }

        internal static void Refresh(Component component)
        {
            if (hold > 0 || component.gameObject.isAsset || !(component is Behaviour behaviour) || behaviour.destroyed)
            {
                return;
            }

            if (!behaviour.gameObject.activeInHierarchy)
            {
                StopRoutines(behaviour);
            }
            else if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake", null);
            }

            bool on = behaviour.gameObject.activeInHierarchy && behaviour.enabled;
            if (on != behaviour.live)
            {
                behaviour.live = on;
                Call(behaviour, on ? "OnEnable" : "OnDisable", null);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }

            var root = obj as GameObject;
            Component[] components = root != null
                ? root.transform.Subtree().SelectMany(t => t.gameObject.components).ToArray()
                : new[] { (Component)obj };
            foreach (Behaviour behaviour in components.OfType<Behaviour>())
            {
                StopRoutines(behaviour);
                if (behaviour.live)
                {
                    behaviour.live = false;
                    Call(behaviour, "OnDisable", null);
                }
            }

            foreach (Component component in components)
            {
                if (component is Behaviour behaviour && behaviour.awoken)
                {
                    Call(behaviour, "OnDestroy", null);
                }

                component.destroyed = true;
            }

            if (root == null)
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }

            root.transform.parent?.children.Remove(root.transform);
            foreach (GameObject go in components.Select(c => c.gameObject).Distinct())
            {
                go.destroyed = true;
                objects.Remove(go);
            }
        }

        /// <summary>Calls a method of the game's script by name, private ones too; an IEnumerator result
        /// runs as a coroutine. As in the engine, an exception is logged and play goes on.</summary>
        internal static void Call(Component target, string method, object value)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1);
                }

                methods[(type, method)] = info;
            }

            if (info == null)
            {
                return;
            }

            try
            {
                object[] arguments = info.GetParameters().Length == 0 ? null : new[] { value };
                object result = info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                if (result is IEnumerator routine)
                {
                    StartRoutine((MonoBehaviour)target, routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasAssetMode = assetMode;
            assetMode = false;
            hold++;
            GameObject copy = CopyTree(source, map);
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }

            hold--;
            assetMode = wasAssetMode;
            foreach (Component clone in map.Values.OfType<Component>())
            {
                Remap(clone, map);
            }

            Refresh(copy);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    map[component] = component.Clone(copy);
                }
            }

            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }

            return copy;
        }

        /// <summary>Points the copy's references into the copied hierarchy at the copies.</summary>
        private static void Remap(Component clone, Dictionary<Object, Object> map)
        {
            // Only fields holding an Object or an Object array are pointed at the copies.
            // References inside lists or nested objects keep pointing at the original, unlike
            // Unity's Instantiate, which remaps those as well.
            for (Type type = clone.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(clone);
                    if (value is Object obj && map.TryGetValue(obj, out Object mapped))
                    {
                        field.SetValue(clone, mapped);
                    }
                    else if (value is Object[] array)
                    {
                        var remapped = (Object[])array.Clone();
                        for (int i = 0; i < remapped.Length; i++)
                        {
                            if (remapped[i] is Object item && map.TryGetValue(item, out Object mappedItem))
                            {
                                remapped[i] = mappedItem;
                            }
                        }

                        field.SetValue(clone, remapped);
                    }
                }
            }
        }

        private sealed class Routine
        {
            public Behaviour owner;
            public IEnumerator body;
            public int frame;
            public double resumeAt;
            public bool dead;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
        }

        internal static void StopRoutines(Behaviour owner)
        {
            foreach (Routine routine in routines)
            {
                if (ReferenceEquals(routine.owner, owner))
                {
                    routine.dead = true;
                }
            }
        }

        private static void Advance(Routine routine)
        {
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }

            if (!more)
            {
                routine.dead = true;
                return;
            }

            routine.frame = Time.frameCount;
            routine.resumeAt = Time.now + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        /// <summary>A routine waiting on null goes on next frame; one on WaitForSeconds once the time is
        /// up. Routines stop when their object is deactivated or destroyed.</summary>
        private static void RunRoutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy)
                {
                    routine.dead = true;
                }

                if (!routine.dead && routine.frame < Time.frameCount && Time.now >= routine.resumeAt - 1e-6)
                {
                    Advance(routine);
                }
            }

            routines.RemoveAll(r => r.dead);
        }
    }
}
