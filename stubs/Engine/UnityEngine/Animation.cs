// Stand-in for Unity's legacy animation (UnityEngine.Animation, AnimationClip, AnimationState and their
// enums; Unity engine, not available here): named clips with lengths, one state per clip whose time,
// weight and fades advance with the game's scaled time; play, cross-fade, queue and stop. There are no
// bone curves, so no transform is posed (Sample has nothing to apply).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    // The start makes clips by name and length (the art's clips are not here).
    public class AnimationClip : Object
    {
        /// <summary>
        /// Length is a settable field here. In Unity a clip's length is read-only and comes from
        /// its curves, which the clips in this stub don't have.
        /// </summary>
        public float length;
        public float frameRate = 30f;
        public WrapMode wrapMode;

        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time, weight, speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public int layer;
        public AnimationBlendMode blendMode;
        internal float _targetWeight, _fadeSpeed;

        public float length { get { return clip.length; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;                          // the default clip
        /// <summary>
        /// Unity's Animation has no public clips array; there, clips are reached through GetClip,
        /// AddClip and enumeration. In this stub the states are built from this array once, on
        /// first use, so later edits to it are not seen until a clone resets them.
        /// </summary>
        public AnimationClip[] clips = new AnimationClip[0]; // the clips set in the Inspector
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        List<AnimationState> _states;
        List<AnimationState> _queue;
        bool _started;

        List<AnimationState> States
        {
            get
            {
                if (_states != null) return _states;
                _states = new List<AnimationState>();
                _queue = new List<AnimationState>();
                foreach (AnimationClip c in clips) if (c != null) SetState(c);
                if (clip != null && this[clip.name] == null) SetState(clip);
                return _states;
            }
        }

        void SetState(AnimationClip c)
        {
            AnimationState s = new AnimationState { name = c.name, clip = c, wrapMode = c.wrapMode };
            int i = _states.FindIndex(x => x.name == c.name);
            if (i >= 0) _states[i] = s; else _states.Add(s);
        }

        public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(States).GetEnumerator(); }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : s.clip;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationClip c = clip.name == newName ? clip
                : new AnimationClip(newName, clip.length) { frameRate = clip.frameRate, wrapMode = clip.wrapMode };
            List<AnimationClip> list = new List<AnimationClip>(clips);
            list.RemoveAll(x => x != null && x.name == newName);
            list.Add(c);
            clips = list.ToArray(); // kept in the serialized list so a clone has it too
            _ = States;
            SetState(c);
        }

        public bool isPlaying { get { return States.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = Get(animation);
            if (s == null) return false;
            _queue.Clear();
            foreach (AnimationState o in _states)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) StopState(o);
            s.enabled = true; // a state already playing goes on without rewinding
            s.weight = 1f;
            s._fadeSpeed = 0f;
            return true;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            if (fadeLength <= 0f) { Play(animation, mode); return; }
            AnimationState s = Get(animation);
            if (s == null) return;
            _queue.Clear();
            foreach (AnimationState o in _states)
                if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) FadeTo(o, 0f, fadeLength);
            if (!s.enabled) { s.enabled = true; s.weight = 0f; }
            FadeTo(s, 1f, fadeLength);
        }

        static void FadeTo(AnimationState s, float target, float fadeLength)
        {
            s._targetWeight = target;
            s._fadeSpeed = Mathf.Max(Mathf.Abs(target - s.weight), 0.0001f) / fadeLength;
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
        /// <summary>
        /// Queues and returns the clip's own state, whereas Unity creates and returns a separate
        /// queued copy of it.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState s = Get(animation);
            if (s == null) return null;
            if (queue == QueueMode.PlayNow || (!isPlaying && _queue.Count == 0)) { StopState(s); Play(animation, mode); }
            else _queue.Add(s); // starts when every other state has stopped
            return s;
        }

        public void Stop() { foreach (AnimationState s in States) StopState(s); _queue.Clear(); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) StopState(s); }

        // Stopping rewinds the state.
        static void StopState(AnimationState s) { s.enabled = false; s.weight = 0f; s.time = 0f; s._fadeSpeed = 0f; }

        // Applies the states' current times to the pose; with no bone curves there is nothing to apply.
        public void Sample() { }

        AnimationState Get(string name)
        {
            AnimationState s = this[name];
            if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
            return s;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!_started)
            {
                _started = true;
                if (playAutomatically && clip != null && !isPlaying) Play();
            }
            foreach (AnimationState s in States)
            {
                if (!s.enabled) continue;
                if (s._fadeSpeed > 0f)
                {
                    float step = s._fadeSpeed * deltaTime;
                    if (Mathf.Abs(s._targetWeight - s.weight) <= step)
                    {
                        s.weight = s._targetWeight;
                        s._fadeSpeed = 0f;
                        if (s.weight == 0f) { StopState(s); continue; }
                    }
                    else s.weight += s._targetWeight > s.weight ? step : -step;
                }
                s.time += deltaTime * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                // Once/Clamp/Default stop at the end; Loop, PingPong and ClampForever play on
                if ((mode == WrapMode.Once || mode == WrapMode.Default)
                    && (s.speed > 0f ? s.time >= s.length : s.speed < 0f && s.time <= 0f))
                    StopState(s);
            }
            if (_queue.Count > 0 && !isPlaying)
            {
                List<AnimationState> rest = _queue.GetRange(1, _queue.Count - 1);
                Play(_queue[0].name);
                _queue.AddRange(rest); // Play cleared the queue
            }
        }

        internal override void EngineAfterClone() { _states = null; _queue = null; _started = false; }
    }
}
