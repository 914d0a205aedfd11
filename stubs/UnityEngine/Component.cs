// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (no engine here): coroutines and
// Invoke on simulated time, SendMessage, and the script attributes the game uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.tr; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    Host.Sync(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return on && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool enableSent;
        internal bool started;
        readonly List<Coroutine> routines = new List<Coroutine>();
        readonly List<Invocation> invokes = new List<Invocation>();

        class Invocation
        {
            public string name;
            public double due;
            public float rate;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Host.Method(GetType(), methodName, value != null);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Begin((IEnumerator)method.Invoke(this, args), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { root = routine, method = methodName };
            c.stack.Push(routine);
            routines.Add(c);
            c.Resume();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Stop(c => c.root == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Stop(c => c.method == methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Stop(c => c == routine);
        }

        public void StopAllCoroutines()
        {
            Stop(c => true);
        }

        void Stop(Predicate<Coroutine> which)
        {
            foreach (var c in routines)
            {
                if (which(c))
                {
                    c.done = true;
                }
            }
            routines.RemoveAll(which);
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new Invocation { name = methodName, due = Time.now + time, rate = 0f });
        }

        // repeats every repeatRate seconds of scaled time, also while the object is inactive
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Invocation { name = methodName, due = Time.now + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(i => i.name == methodName);
        }

        // the coroutine and Invoke step of a frame
        internal void Tick()
        {
            foreach (var c in routines.ToArray())
            {
                if (!c.done && c.Ready())
                {
                    c.Resume();
                }
            }
            routines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
            {
                if (destroyed || !invokes.Contains(i) || Time.now + 1e-9 < i.due)
                {
                    continue;
                }
                if (i.rate > 0f)
                {
                    i.due += i.rate;
                }
                else
                {
                    invokes.Remove(i);
                }
                if (!Host.Message(this, i.name))
                {
                    Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + i.name + " couldn't be called.");
                }
            }
        }

        internal void Forget()
        {
            StopAllCoroutines();
            invokes.Clear();
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator root;
        internal string method;
        internal bool done;
        object wait;
        double until;
        int frame;

        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _: return Time.now + 1e-9 >= until;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return Time.frameCount > frame;
            }
        }

        // runs the iterator (and the iterators it yields) up to its next wait
        internal void Resume()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Host.Report(e);
                    done = true;
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                wait = top.Current;
                frame = Time.frameCount;
                if (wait is WaitForSeconds w)
                {
                    until = Time.now + w.seconds;
                }
                return;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        /// <summary>
        /// Only the one-type constructor exists here; Unity also has two- and three-type
        /// constructors that fill m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
