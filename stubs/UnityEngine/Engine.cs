// Stand-in for the Unity engine's runtime: the scene's objects, the lifecycle messages (Awake, OnEnable, Start,
// Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy), the frame loop with simulated time, Destroy at the end of
// a frame, Instantiate, prefabs kept outside the scene, scene loading from what the host registers, and the
// inspector data of a complete scene: a null public or [SerializeField] field of a component the stand-in adds
// gets what a scene would have put there (an empty string; a child object of the field's name holding a
// GameObject, Transform or other component; a blank Sprite, Texture2D, Material or AudioClip; an empty array or
// list; an instance of a [Serializable] class).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Standin
{
    public static class Engine
    {
        /// <summary>
        /// Game time moves by exactly this much each frame, however long the frame takes, unlike
        /// Unity, where frame time follows real time. A Destroy delay of 0.05 set at time 1.00
        /// falls due at 1.05, so it is carried out at the end of the frame that reaches 1.06.
        /// </summary>
        public const float FrameTime = 0.02f;
        /// <summary>
        /// Unity's AddComponent leaves object references null. Here, placeholder components get
        /// their own fields filled in turn. Fill raises the depth after checking it, so four nested
        /// levels are filled, and fields deeper than that stay null.
        /// </summary>
        private const int MaxFillDepth = 3;
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        private static readonly List<KeyValuePair<float, Object>> pendingDestroy = new List<KeyValuePair<float, Object>>();
        private static readonly List<string> sceneNames = new List<string>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<AsyncOperation> sceneRequests = new List<AsyncOperation>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static readonly HashSet<Behaviour> live = new HashSet<Behaviour>();

        /// <summary>The live behaviours that have a frame message, and those still to start.</summary>
        private static readonly List<Behaviour> ticking = new List<Behaviour>();
        private static readonly List<Behaviour> unstarted = new List<Behaviour>();
        private static int loading;
        private static int fillDepth;

        public static string ActiveScene { get; private set; } = string.Empty;
        public static int ActiveSceneIndex { get { return sceneNames.IndexOf(ActiveScene); } }

        /// <summary>The host tells how a scene is built: the builder creates its root objects and components.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!sceneNames.Contains(name))
            {
                sceneNames.Add(name);
            }
            sceneBuilders[name] = build;
        }

        public static IEnumerable<GameObject> Roots { get { return roots.Where(g => !g.destroyed).ToList(); } }

        /// <summary>
        /// A prefab, made by a scene's builder: an object kept outside the scene, so it gets no
        /// messages and no lookup finds it; Instantiate puts copies of it into the scene.
        /// </summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var prefab = new GameObject(name, components);
            roots.Remove(prefab);
            return prefab;
        }

        internal static AsyncOperation RequestScene(string name)
        {
            var request = new AsyncOperation { sceneName = name };
            sceneRequests.Add(request);
            return request;
        }

        internal static AsyncOperation RequestScene(int index)
        {
            return RequestScene(index >= 0 && index < sceneNames.Count ? sceneNames[index] : index.ToString());
        }

        /// <summary>Destroys the current scene's objects and builds the named one.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var root in roots.ToList())
            {
                if (!kept.Contains(root))
                {
                    DestroyNow(root);
                }
            }
            Coroutines.Stop(null, c => !c.owner.gameObject || !kept.Contains(c.owner.transform.root.gameObject));
            ActiveScene = name;
            loading++;
            try
            {
                build();
            }
            finally
            {
                loading--;
            }
            foreach (var root in roots.ToList())
            {
                Refresh(root);
            }
            // Then the scripts of the scene, and those kept from the last one, hear which level it is.
            foreach (var script in LiveBehaviours().OfType<MonoBehaviour>())
            {
                CallByName(script, "OnLevelWasLoaded", ActiveSceneIndex, false);
            }
        }

        /// <summary>The program starts anew: the objects kept from earlier loads go too.</summary>
        public static void DropKeptObjects()
        {
            foreach (var g in kept.ToList())
            {
                DestroyNow(g);
            }
            kept.Clear();
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy, scene loads.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            var starting = unstarted.ToList();
            unstarted.Clear();
            foreach (var b in starting)
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    var routine = Call(b, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        Coroutines.Start((MonoBehaviour)b, routine, null);
                    }
                }
            }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Broadcast(0);
            }
            Broadcast(1);
            var later = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var call in later)
            {
                Run(call);
            }
            Coroutines.Step(false);
            Invokes.Run();
            Broadcast(2);
            Coroutines.Step(true);
            foreach (var item in pendingDestroy.Where(p => p.Key <= Time.time).ToList())
            {
                pendingDestroy.Remove(item);
                DestroyNow(item.Value);
            }
            var requests = sceneRequests.ToList();
            sceneRequests.Clear();
            foreach (var request in requests)
            {
                // A requested scene loads whole at the end of the frame in which it was asked for.
                // Its request is marked done with progress 1 in that same frame, and no progress
                // is reported in between.
                LoadScene(request.sceneName);
                request.isDone = true;
                request.progress = 1f;
            }
        }

        /// <summary>What an outside service answers arrives on the next frame, as from the network.</summary>
        public static void NextFrame(Action call) { nextFrame.Add(call); }

        private static void Run(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            var end = Time.time + seconds;
            do
            {
                Frame();
            }
            while (Time.time < end - 1e-4f);
        }

        /// <summary>Sends FixedUpdate (0), Update (1) or LateUpdate (2) to every started behaviour that has it.</summary>
        private static void Broadcast(int message)
        {
            foreach (var b in ticking.ToList())
            {
                if (b.live && b.started)
                {
                    var call = FrameCall(b, message);
                    if (call != null)
                    {
                        Run(call);
                    }
                }
            }
        }

        private static Action FrameCall(Behaviour b, int message)
        {
            if (b.frameCalls == null)
            {
                b.frameCalls = new[] { "FixedUpdate", "Update", "LateUpdate" }.Select(name =>
                {
                    var method = Method(b.GetType(), name, 0);
                    return method == null || method.ReturnType != typeof(void) ? null : (Action)Delegate.CreateDelegate(typeof(Action), b, method);
                }).ToArray();
            }
            return b.frameCalls[message];
        }

        private static List<Behaviour> LiveBehaviours()
        {
            return live.ToList();
        }

        private static void Live(Behaviour b, bool living)
        {
            var ticks = Enumerable.Range(0, 3).Any(message => FrameCall(b, message) != null);
            if (living)
            {
                live.Add(b);
                if (ticks)
                {
                    ticking.Add(b);
                }
                if (!b.started)
                {
                    unstarted.Add(b);
                }
            }
            else
            {
                live.Remove(b);
                if (ticks)
                {
                    ticking.Remove(b);
                }
            }
        }

        public static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            return roots.ToList().Where(g => !g.destroyed).SelectMany(g => InChildren(g, includeInactive));
        }

        internal static IEnumerable<GameObject> InChildren(GameObject top, bool includeInactive)
        {
            var found = new List<GameObject>();
            if (!top.destroyed && (includeInactive || top.activeInHierarchy))
            {
                Collect(top, includeInactive, found);
            }
            return found;
        }

        private static void Collect(GameObject g, bool includeInactive, List<GameObject> found)
        {
            found.Add(g);
            foreach (var child in g.transform.children)
            {
                if (!child.gameObject.destroyed && (includeInactive || child.gameObject.activeFlag))
                {
                    Collect(child.gameObject, includeInactive, found);
                }
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (type == typeof(GameObject))
            {
                return AllObjects(false).Cast<Object>();
            }
            return AllObjects(false).SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>();
        }

        internal static void AddRoot(GameObject g) { roots.Add(g); }

        internal static void Attach(GameObject g, Component c)
        {
            c.owner = g;
            g.components.Add(c);
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            return AddComponent(g, type, null);
        }

        /// <summary>
        /// Adds a component as a scene holds it: the host's inspector values are set first, then
        /// the fields still empty get what a complete scene would have given them.
        /// </summary>
        public static Component AddComponent(GameObject g, Type type, Action<Component> inspector)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(g, component);
            if (inspector != null)
            {
                inspector(component);
            }
            Fill(component);
            if (loading == 0)
            {
                Refresh(component);
            }
            return component;
        }

        internal static Transform TransformOf(Object obj)
        {
            var g = obj as GameObject;
            var c = obj as Component;
            return g != null ? g.transform : (c != null ? c.transform : null);
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.activeFlag == value)
            {
                return;
            }
            g.activeFlag = value;
            if (loading == 0)
            {
                Refresh(g);
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            b.enabledFlag = value;
            if (loading == 0 && b.owner != null)
            {
                Refresh(b);
            }
        }

        internal static void Reparent(Transform t, Transform newParent)
        {
            for (var above = newParent; above != null; above = above.parentTransform)
            {
                if (above == t)
                {
                    // As in Unity, an object cannot go under itself or one of its children.
                    Debug.LogError("Cannot set the parent of " + t.name + " to itself or one of its children");
                    return;
                }
            }
            if (t.parentTransform != null)
            {
                t.parentTransform.children.Remove(t);
            }
            else
            {
                roots.Remove(t.gameObject);
            }
            t.parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(t);
            }
            else
            {
                roots.Add(t.gameObject);
            }
            // No OnTransformParentChanged or OnTransformChildrenChanged message is sent, as Unity
            // would send. Only the active and enabled messages of the moved subtree are brought up
            // to date.
            if (loading == 0)
            {
                Refresh(t.gameObject);
            }
        }

        /// <summary>Brings the messages of every behaviour in a subtree in line with its active and enabled state.</summary>
        private static void Refresh(GameObject top)
        {
            foreach (var g in InChildren(top, true).ToList())
            {
                foreach (var b in g.components.OfType<Behaviour>().ToList())
                {
                    Refresh(b);
                }
                if (!g.activeInHierarchy)
                {
                    Coroutines.Stop(null, c => c.owner.owner == g);
                }
            }
        }

        private static void Refresh(Component component)
        {
            var b = component as Behaviour;
            if (b == null || b.destroyed)
            {
                return;
            }
            var active = b.owner.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            var shouldLive = active && b.enabledFlag && !b.destroyed;
            if (shouldLive && !b.live)
            {
                b.live = true;
                Live(b, true);
                Call(b, "OnEnable");
            }
            else if (!shouldLive && b.live)
            {
                b.live = false;
                Live(b, false);
                Call(b, "OnDisable");
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null))
            {
                pendingDestroy.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            var g = obj as GameObject;
            var component = obj as Component;
            if (g != null)
            {
                foreach (var child in g.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var c in g.components.Where(c => !(c is Transform)).ToList())
                {
                    DestroyNow(c);
                }
                if (g.transform.parentTransform != null)
                {
                    g.transform.parentTransform.children.Remove(g.transform);
                }
                roots.Remove(g);
                kept.Remove(g);
                g.transform.destroyed = true;
            }
            else if (component != null && !(component is Transform))
            {
                var b = component as Behaviour;
                if (b != null)
                {
                    if (b.live)
                    {
                        b.live = false;
                        Live(b, false);
                        Call(b, "OnDisable");
                    }
                    if (b.awoken)
                    {
                        Call(b, "OnDestroy");
                    }
                    var script = b as MonoBehaviour;
                    if (!ReferenceEquals(script, null))
                    {
                        Coroutines.Stop(script, c => true);
                        Invokes.Cancel(script, null);
                    }
                }
                component.owner.components.Remove(component);
            }
            obj.destroyed = true;
        }

        internal static void KeepOnLoad(Object obj)
        {
            var t = TransformOf(obj);
            if (t != null)
            {
                kept.Add(t.root.gameObject);
            }
        }

        /// <summary>Calls a message method by name, public or not, declared on the type or a base type.</summary>
        internal static object Call(object target, string name)
        {
            return Invoke(target, Method(target.GetType(), name, 0), null);
        }

        internal static object CallByName(object target, string name, object value, bool logMissing)
        {
            var method = Method(target.GetType(), name, value == null ? 0 : 1) ?? Method(target.GetType(), name, 1);
            if (method == null)
            {
                if (logMissing)
                {
                    Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + " which was not found");
                }
                return null;
            }
            return Invoke(target, method, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        private static MethodInfo Method(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
            }
            methods[key] = found;
            return found;
        }

        private static object Invoke(object target, MethodInfo method, object[] args)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        private static IEnumerable<FieldInfo> GameFields(Type type)
        {
            for (var t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(Members))
                {
                    yield return f;
                }
            }
        }

        /// <summary>Gives a new component the inspector data a complete scene would have given it.</summary>
        private static void Fill(Component component)
        {
            if (fillDepth > MaxFillDepth)
            {
                return;
            }
            fillDepth++;
            try
            {
                foreach (var f in GameFields(component.GetType()).Where(IsSerialized))
                {
                    if (f.GetValue(component) == null && !f.IsDefined(typeof(HideInInspector)))
                    {
                        var value = Placeholder(f.FieldType, f.Name, component);
                        if (value != null)
                        {
                            f.SetValue(component, value);
                        }
                    }
                }
            }
            finally
            {
                fillDepth--;
            }
        }

        private static object Placeholder(Type type, string name, Component owner)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition)
                {
                    return null;
                }
                var child = new GameObject(name);
                child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject))
                {
                    return child;
                }
                if (typeof(Transform).IsAssignableFrom(type))
                {
                    return child.transform;
                }
                return AddComponent(child, type);
            }
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Material) || type == typeof(AudioClip))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
                && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null
                && !typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        /// <summary>Instantiate: clones a hierarchy and points references inside it at the copies.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            var t = TransformOf(original);
            if (t == null)
            {
                // An object with no transform, such as a Material or Sprite, is copied as a new
                // blank instance that keeps only the name with "(Clone)" added. Unity's
                // Instantiate copies the asset's data as well.
                var asset = (Object)Activator.CreateInstance(original.GetType(), true);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            loading++;
            GameObject top;
            try
            {
                top = CloneTree(t.gameObject, map);
                top.name = t.gameObject.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                top.transform.SetParent(parent, false);
            }
            finally
            {
                loading--;
            }
            Refresh(top);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeFlag = source.activeFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            var st = (RectTransform)source.transform;
            var ct = (RectTransform)copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            ct.sizeDelta = st.sizeDelta;
            ct.anchorMin = st.anchorMin;
            ct.anchorMax = st.anchorMax;
            ct.pivot = st.pivot;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(copy, cc);
                var b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)cc).enabledFlag = b.enabledFlag;
                }
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                var engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(Members))
                {
                    // Delegate and UnityEvent fields are not copied, so the copy keeps what its
                    // own construction gave it. Unity's Instantiate does copy a serialized
                    // UnityEvent together with its persistent listeners.
                    if (f.IsStatic || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)
                        || (!engineType && !IsSerialized(f)))
                    {
                        continue;
                    }
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            Object mapped;
            if (obj != null && map.TryGetValue(obj, out mapped))
            {
                return mapped;
            }
            var array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Anything else is shared by the original and the copy rather than duplicated. This
            // includes an array or list of plain values and an instance of a [Serializable] class.
            // Unity's Instantiate gives the copy its own.
            return value;
        }
    }
}
