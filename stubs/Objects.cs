// Stand-in for UnityEngine's object model: objects, components, behaviours, transforms, coroutines, animator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public static void DestroyImmediate(Object obj)
        {
            // A Transform passed here is silently kept, and any Object that is neither a
            // GameObject nor a Component, such as a texture, is left as it is. Unity instead logs
            // an error for a Transform and destroys any other object.
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c && !(c is Transform)) c.DestroyNow();
        }

        // Live objects (and their components) that are active in the hierarchy, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.list.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);


        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            this.components.Add(transform);
            Engine.list.Add(this);
            foreach (Type type in components)
                AddComponent(type);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            // The serializer never leaves a public GUIStyle field empty.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType == typeof(GUIStyle) && f.GetValue(c) == null)
                    f.SetValue(c, new GUIStyle { name = f.Name });
            c.gameObject = this;
            components.Add(c);
            Engine.Activate(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }


        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            Engine.Propagate(this, was);
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray())
                if (c != transform) c.DestroyNow();
            transform.parent?.children.Remove(transform);
            transform.destroyed = destroyed = true;
            Engine.list.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabledSent, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject is null ? base.name : gameObject.name;
            set { if (gameObject is null) base.name = value; else gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void DestroyNow()
        {
            if (destroyed) return;
            Engine.Deactivate(this);
            if (awoken) Engine.Send(this, "OnDestroy");
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject is null || !awoken || !gameObject.activeInHierarchy) return;
                if (value) Engine.Activate(this);
                else if (enabledSent) { enabledSent = false; Engine.Send(this, "OnDisable"); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Runs the routine up to its first yield at once; the engine resumes it after Update each frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Engine.log("[error] " + GetType().Name + ": coroutine not started, game object '" + name + "' is inactive");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object wait;
        int frame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        // A yield waits at least until the next frame; WaitForSeconds counts scaled time.
        internal bool Ready => !done && Engine.frame > frame &&
            (wait is WaitForSeconds ? Engine.clock >= until - 1e-6 : !(wait is Coroutine c) || c.done);

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.Report(owner, "coroutine", e); more = false; }
            if (!more) { done = true; owner.coroutines.Remove(this); return; }
            wait = routine.Current;
            frame = Engine.frame;
            if (wait is WaitForSeconds w) until = Engine.clock + w.seconds;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // World-space placement only: children keep their own positions when the parent moves.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (ReferenceEquals(value, parentTransform)) return;
                bool was = gameObject.activeInHierarchy;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                Engine.Propagate(gameObject, was);
            }
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are compared with the whole name here, while Unity treats a name
        /// holding '/' as a path down the hierarchy.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public Transform FindChild(string name) => Find(name);
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // One state of stateLength seconds; it restarts whenever enabled/activated and tells its behaviours when it ends.
    public class Animator : Behaviour
    {
        public float stateLength;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        double time;
        bool exited;

        void OnEnable() { time = 0; exited = false; }

        void Update()
        {
            if (exited) return;
            time += (double)Time.deltaTime * Time.timeScale;
            if (time < stateLength - 1e-6) return;
            exited = true;
            foreach (StateMachineBehaviour b in behaviours.ToArray())
                b.OnStateExit(this, new AnimatorStateInfo(), 0);
        }
    }
}
