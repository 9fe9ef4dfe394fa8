// Stand-in for Unity's animation: Animator and Animation keep the parameters, states and clips the
// game sets, and AnimationCurve evaluates its keys linearly; nothing moves on screen. An Animation
// playing a clip sends the clip's events by name once their time has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo { public int fullPathHash; }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        string _state = string.Empty;

        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { return _bools.TryGetValue(name, out bool v) && v; }
        public void CrossFade(string stateName, float transitionDuration) { _state = stateName; }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { _state = stateName; }
        /// <summary>
        /// The hash is string.GetHashCode of the last crossfaded name, not Unity's
        /// Animator.StringToHash of the state path.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { fullPathHash = _state.GetHashCode() }; }
        /// <summary>
        /// Does nothing here, unlike Unity, where it jumps to the state with that hash.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class AnimationState
    {
        public float speed = 1f;
        public float normalizedTime;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        [NonSerialized] Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        bool _playing;
        float _time, _sent;

        /// <summary>
        /// Stays true until Stop, whatever the clip's length, unlike Unity, where a clip that does
        /// not loop ends on its own.
        /// </summary>
        public bool isPlaying { get { return _playing; } }
        public void Play() { _playing = true; _time = 0f; _sent = -1f; }
        public void Stop() { _playing = false; }

        void Awake()
        {
            if (playAutomatically && clip != null) Play();
        }

        void Update()
        {
            if (!_playing || clip == null) return;
            _time += Time.deltaTime;
            foreach (AnimationEvent e in clip.events)
                if (e.time > _sent && e.time <= _time) gameObject.SendMessage(e.functionName);
            _sent = _time;
        }

        public AnimationState this[string name]
        {
            get
            {
                if (!_states.TryGetValue(name, out AnimationState state)) _states[name] = state = new AnimationState();
                return state;
            }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class ParticleSystem : Component
    {
        public void Stop() { }
    }
}
