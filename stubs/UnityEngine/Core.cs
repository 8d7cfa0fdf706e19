// Stand-in for Unity's object model (UnityEngine: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform, SerializeField, Time; UnityEngine.Serialization: FormerlySerializedAs) and for
// the engine's frame (Engine.Step).
// Written from the way src/ and the example host use them; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// The object is destroyed at once here, while Unity waits until the end of the current
        /// frame's update, and OnDestroy is never called, though Unity calls it. Passing a
        /// Transform marks it destroyed here, whereas Unity refuses with an error and leaves it
        /// alone.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                go.DestroyTree();
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
            }
            else if (c != null && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is Behaviour) ((Behaviour)c).GoOff();
            }
            else obj.destroyed = true;
        }

        /// <summary>
        /// Only GameObjects can be cloned here: a component passed in fails the cast, while Unity
        /// clones its whole GameObject and returns the matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone((GameObject)(Object)original) as T;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool activeH;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] types) : this(name, Array.IndexOf(types, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            Refresh();
        }

        // Made without waking, for Instantiate.
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return activeH; } }
        public GameObject gameObject { get { return this; } }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            Component c = Add(t);
            Cloner.FillEmpty(c);
            Behaviour b = c as Behaviour;
            if (b != null && activeH) b.GoOn();
            return c;
        }

        internal Component Add(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in Engine.roots.ToArray()) root.Find(tag, found);
            return found.ToArray();
        }
        void Find(string t, List<GameObject> found)
        {
            if (!activeH) return;
            if (tag == t) found.Add(this);
            foreach (Transform child in transform.children) child.gameObject.Find(t, found);
        }

        // Wakes or puts to sleep this object and its children when their state in the hierarchy changes.
        internal void Refresh()
        {
            bool now = active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeH);
            if (now == activeH) return;
            activeH = now;
            foreach (Component c in components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null) continue;
                if (now) b.GoOn(); else b.GoOff();
                if (activeH != now) return;
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
        }

        internal void DestroyTree()
        {
            destroyed = true;
            activeH = false;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in components)
            {
                c.destroyed = true;
                if (c is Behaviour) ((Behaviour)c).GoOff();
            }
            Engine.roots.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public virtual Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public bool CompareTag(string t) { return owner.tag == t; }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awake, live;
        internal int offCount;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!gameObject.activeH) return;
                if (value) GoOn(); else GoOff();
            }
        }
        public bool isActiveAndEnabled { get { return live; } }

        internal void GoOn()
        {
            if (!awake)
            {
                awake = true;
                Engine.Call(this, "Awake");
                if (!gameObject.activeH || destroyed) return;
            }
            if (m_Enabled && !live)
            {
                live = true;
                Engine.Call(this, "OnEnable");
            }
        }

        internal void GoOff()
        {
            if (live)
            {
                live = false;
                offCount++;
                Engine.Call(this, "OnDisable");
            }
            if ((!gameObject.activeH || destroyed) && this is MonoBehaviour) Engine.StopCoroutines((MonoBehaviour)this, null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeH)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.Start(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutines(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public override Transform transform { get { return this; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        /// <summary>
        /// A root object always gives 0 here, while Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return parentT == null ? 0 : parentT.children.IndexOf(this); }
        // The host only parents with worldPositionStays false: local values are kept.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            // The worldPositionStays argument is ignored, so passing true also keeps local values,
            // whereas Unity would keep the world position.
            Reparent(p);
            gameObject.Refresh();
        }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                Reparent(value);
                position = p;
                rotation = r;
                Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                gameObject.Refresh();
            }
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        internal void Reparent(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!gameObject.destroyed) Engine.roots.Add(gameObject);
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, v);
            return parentT == null ? p : parentT.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (parentT != null) v = parentT.InverseTransformPoint(v);
            v = Quaternion.Inverse(localRotation) * (v - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            // This is the local position's x and y here, while Unity measures anchoredPosition
            // from the anchors, so the two differ there unless the anchor point coincides with the
            // parent's origin.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public static class Time
    {
        /// <summary>
        /// The value is fixed at one sixtieth of a second and can be written, while Unity's is
        /// read-only and changes with each frame's real length.
        /// </summary>
        public static float deltaTime = 1f / 60f;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : YieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal double resumeAt;
        internal int frameYielded;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal System.Threading.Tasks.Task task;
    }

    // The engine's frame, run by the host: one Step is one frame of Time.deltaTime seconds.
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static int frame;
        static double now;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static void Step()
        {
            // LateUpdate and FixedUpdate are never called in this frame, while Unity calls both.
            frame++;
            now += Time.deltaTime;
            Physics2D.Simulate();
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] snapshot = behaviours.ToArray();
            foreach (MonoBehaviour b in snapshot)
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started) Call(b, "Update");
            Resume(false);
            DG.Tweening.DOTween.Step();
            Resume(true);
        }

        // Destroys every object, so that a scene can be built again.
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) if (!go.destroyed) Object.Destroy(go);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Physics2D.Clear();
            DG.Tweening.DOTween.Clear();
        }

        internal static void Call(Component c, string method)
        {
            Type t = c.GetType();
            string key = t.FullName + "." + method;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type s = t; s != null && m == null; s = s.BaseType)
                    m = s.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Send(Component c, string method, object arg)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try { m.Invoke(c, new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine only)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && (only == null || co == only)) co.done = true;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.frameYielded == frame && !(co.waitingFor is WaitForEndOfFrame)) continue;
                if ((co.waitingFor is WaitForEndOfFrame) != endOfFrame) continue;
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitingFor;
            if (w is WaitForSeconds) return now + 1e-6 >= co.resumeAt;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation)
            {
                AsyncOperation op = (AsyncOperation)w;
                // The frame blocks until the task has finished, while Unity keeps running frames
                // and resumes the coroutine once the operation is done.
                if (op.task != null) op.task.Wait();
                return true;
            }
            return true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is CustomYieldInstruction && !((CustomYieldInstruction)y).keepWaiting) continue;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.stack.Push((IEnumerator)y); continue; }
                co.waitingFor = y;
                co.frameYielded = frame;
                if (y is WaitForSeconds) co.resumeAt = now + ((WaitForSeconds)y).seconds;
                return;
            }
        }
    }
}

namespace UnityEngine.Serialization
{
    // Names the field's old name, under which scenes and prefabs still hold its value.
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is dropped, and no oldName property is offered, unlike Unity's attribute.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
