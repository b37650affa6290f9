// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke) and the
// yield instructions (Coroutine, WaitForSeconds).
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
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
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

    // A running coroutine and when it may go on.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        float resumeAt;
        int stepFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // yield null resumes in the next frame; WaitForSeconds after the scaled time has passed.
        internal bool Ready { get { return !done && stepFrame != Time.frameCount && Time.time >= resumeAt; } }

        internal void Step()
        {
            stepFrame = Time.frameCount;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (more)
            {
                resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
