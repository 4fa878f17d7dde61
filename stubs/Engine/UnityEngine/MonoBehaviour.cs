// Stand-in for UnityEngine.MonoBehaviour (Unity engine, not available here): the base of the game's
// scripts. The frame loop (EngineLoop) sends it the messages; Invoke and coroutines run there too.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        // _awake: Awake was sent; _on: OnEnable was sent last (not OnDisable); _sceneObject: added
        // while a scene was built (gets scene placeholders at Awake)
        [NoClone] internal bool _awake, _started, _on, _queued, _sceneObject;

        internal override void OnEnabledChanged(bool value) { EngineLoop.Refresh(this); }

        public bool useGUILayout = true;

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = EngineLoop.CallMessage(this, methodName, value, true);
            IEnumerator routine = r as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c._method == methodName); }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c._routines.Contains(routine)); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    // a running coroutine; yielding one waits until it ends
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal string _method;
        internal readonly Stack<IEnumerator> _routines = new Stack<IEnumerator>();
        internal object _wait;
        internal double _resumeAt;
        internal int _frame;
        internal bool _done;
    }

    // waits the given time of scaled game time
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary>
    /// The loop has no end-of-frame pass for coroutines, so yielding this resumes the coroutine in
    /// the next frame's coroutine pass after Update, as a null yield does; Unity resumes it at the
    /// end of the same frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Yielding this also resumes the coroutine only in the next frame's coroutine pass after
    /// Update, as a null yield does; Unity resumes it after the next FixedUpdate step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public partial class Component
    {
        // blank objects made for this component's unset fields; destroyed with it
        [NoClone] internal List<GameObject> _placeholders;

        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { _gameObject.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { _gameObject.BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, value, options); }
    }
}
