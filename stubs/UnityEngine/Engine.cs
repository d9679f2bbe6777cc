// Stand-in for the Unity engine (Unity can't run here): the scene objects, components and the frame loop
// that Swampy Fish's scripts rely on, written from what those scripts call. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The Unity Player's frame loop: what the start drives, one frame at a time.
    public static class Engine
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene;
        internal static string pending;
        internal static List<Transform> roots = new List<Transform>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static int frame;
        internal static bool tap;
        internal static double time { get { return frame / 60.0; } }

        // The active objects of the loaded scene, in the order of its hierarchy.
        public static List<GameObject> Objects()
        {
            return Active(roots).ToList();
        }

        internal static IEnumerable<GameObject> Active(IEnumerable<Transform> list)
        {
            return list.ToList().Where(t => t.gameObject.activeSelf).SelectMany(t => Active(t.children).Prepend(t.gameObject));
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>
        /// Unlike Unity, Awake runs at the start of the first frame an object is active, in the
        /// same pass as Start, not when the object is made. Triggers need only two overlapping
        /// Collider2D boxes, with no Rigidbody2D, and only OnTriggerEnter2D is sent, never Stay or
        /// Exit.
        /// </summary>
        public static void Frame(bool tapped = false)
        {
            frame++;
            tap = tapped;
            var fresh = Behaviours().Where(b => !b.started).ToList();
            fresh.ForEach(b => b.started = true);
            fresh.ForEach(b => b.Call("Awake"));
            fresh.ForEach(b => b.Call("Start"));
            Behaviours().ForEach(b => b.Call("Update"));
            // Coroutines of inactive objects keep running here. Unity stops an object's coroutines
            // when it is deactivated.
            foreach (var c in coroutines.ToList())
                if (!c.owner.gameObject.InScene())
                    coroutines.Remove(c);
                else if (c.resumeAt <= time && coroutines.Contains(c))
                    c.Step();
            var colliders = Objects().SelectMany(g => g.components.OfType<Collider2D>()).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    if (Math.Abs(pa.x - pb.x) * 2 >= a.size.x + b.size.x || Math.Abs(pa.y - pb.y) * 2 >= a.size.y + b.size.y)
                        touching.Remove((a, b));
                    else if (touching.Add((a, b)))
                    {
                        a.gameObject.Send("OnTriggerEnter2D", b);
                        b.gameObject.Send("OnTriggerEnter2D", a);
                    }
                }
            tap = false;
            if (pending != null)
                Load(pending);
        }

        // Every object of the old scene goes; the new scene's objects are built as its scene file holds them.
        public static void Load(string name)
        {
            scene = name;
            pending = null;
            roots = new List<Transform>();
            coroutines.Clear();
            touching.Clear();
            scenes[name]();
        }
    }

    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>()
        {
            return Engine.Objects().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        // Copies the object with its children and components; references inside the copy point into the copy.
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, map);
            foreach (var c in map.Values.OfType<MonoBehaviour>())
                foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out var n))
                        f.SetValue(c, n);
            copy.transform.parent = parent;
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            foreach (var c in original.components.Skip(1))
                map[c] = copy.Add(c.Clone());
            foreach (var t in original.transform.children)
                Copy(t.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        /// <summary>
        /// Unity destroys the object later in the frame, after which it compares equal to null.
        /// This stub unlinks it at once and leaves it usable.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.transform.Siblings().Remove(obj.transform);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Add(new Transform());
            Engine.roots.Add(transform);
            foreach (var t in components)
                Add((Component)Activator.CreateInstance(t));
        }

        internal T Add<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Only the flag is set. No OnEnable or OnDisable is sent, as Unity would send.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal bool InScene()
        {
            var t = transform;
            while (t.parent != null)
                t = t.parent;
            return Engine.roots.Contains(t);
        }

        internal void Send(string method, object arg)
        {
            foreach (var b in components.OfType<MonoBehaviour>())
                b.Call(method, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return Engine.Active(new[] { transform }).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation;
        public List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            // Unity's parent setter keeps the world position. This one keeps localPosition, so the
            // world position shifts by the new parent's position.
            set
            {
                Siblings().Remove(this);
                parentTransform = value;
                Siblings().Add(this);
            }
        }

        internal List<Transform> Siblings()
        {
            return parent == null ? Engine.roots : parent.children;
        }

        /// <summary>
        /// Parent rotation and scale are ignored, unlike Unity.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.coroutines.RemoveAll(c => c.routine == routine);
        }

        internal void Call(string method, params object[] args)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;

        // Runs up to the next yield; a WaitForSeconds resumes it once that much game time has passed, anything else next frame.
        internal void Step()
        {
            if (!routine.MoveNext())
                Engine.coroutines.Remove(this);
            else
                resumeAt = Engine.time + Math.Max((routine.Current as WaitForSeconds)?.seconds ?? 0, 1e-6);
        }
    }
}
