// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke) and the
// yield instructions (Coroutine, WaitForSeconds, WaitForSecondsRealtime, CustomYieldInstruction).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;

        // Turning a MonoBehaviour on or off on an active object calls OnEnable/OnDisable.
        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour m) PlayerLoop.EnabledChanged(m);
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && IsAlive(this) && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onEnableCalled, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Runs the routine up to its first yield at once; the rest runs frame by frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.routine == routine) StopCoroutine(co);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }

        // Calls the method (public or private) by name after the delay, in scaled time.
        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    // A running coroutine: a stack of routines (a yielded IEnumerator runs nested) and what the
    // top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float resumeAt;
        int stepFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        // yield null resumes in the next frame; WaitForSeconds after the scaled time has passed;
        // a Coroutine or AsyncOperation when it is done.
        internal bool Ready
        {
            get
            {
                if (done || stepFrame == Time.frameCount) return false;
                if (waitFor is WaitForSeconds) return Time.time >= resumeAt;
                if (waitFor is Coroutine other) return other.done;
                if (waitFor is AsyncOperation op) return op.isDone;
                return true;
            }
        }

        internal void Step()
        {
            stepFrame = Time.frameCount;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { stack.Pop(); continue; }
                waitFor = top.Current;
                if (waitFor is IEnumerator nested) { stack.Push(nested); continue; }
                if (waitFor is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
