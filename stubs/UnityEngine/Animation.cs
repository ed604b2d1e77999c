// Unity stand-in: legacy Animation and Animator. Nothing is drawn; a played clip runs for one second
// at speed 1 from when it is played or its time is set (longer or shorter with speed, held at speed 0,
// endless with WrapMode.Loop).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Clip states are made on first lookup and moved on by Advance; unlike Unity, this WrapMode
    /// has no PingPong or ClampForever.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public class AnimationState
    {
        internal bool playing;
        internal float clipTime;
        internal float elapsed;
        internal float clipSpeed = 1;
        internal WrapMode mode;

        public const float length = 1f;
        public bool enabled { get { return playing; } }
        public float time { get { return clipTime; } set { clipTime = value; elapsed = 0; } }
        public float normalizedTime { get { return clipTime / length; } set { time = value * length; } }
        public float speed { get { return clipSpeed; } set { clipSpeed = value; } }
        public WrapMode wrapMode { get { return mode; } set { mode = value; } }
    }

    public class Animation : Behaviour
    {
        internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public WrapMode wrapMode;

        public AnimationState this[string clip]
        {
            get
            {
                // A clip name that was never added gets a new state here, unlike Unity, which
                // returns null.
                if (!states.TryGetValue(clip, out AnimationState s))
                {
                    s = new AnimationState { mode = wrapMode };
                    states[clip] = s;
                }
                return s;
            }
        }

        // Plays the clip and stops the others; a clip that is already playing goes on where it is.
        public bool Play(string clip)
        {
            if (string.IsNullOrEmpty(clip)) return false;
            foreach (var pair in states)
                if (pair.Key != clip && pair.Value.playing) { pair.Value.playing = false; pair.Value.clipTime = 0; }
            AnimationState state = this[clip];
            if (!state.playing) state.elapsed = 0;
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (var s in states.Values) { s.playing = false; s.clipTime = 0; }
        }

        public bool IsPlaying(string clip)
        {
            return states.TryGetValue(clip, out AnimationState s) && s.playing;
        }

        internal void Advance(float dt)
        {
            foreach (var s in states.Values)
            {
                if (!s.playing) continue;
                s.clipTime += dt * s.clipSpeed;
                if (s.mode == WrapMode.Loop) continue;
                s.elapsed += dt * System.Math.Abs(s.clipSpeed);
                if (s.elapsed >= AnimationState.length) { s.playing = false; s.clipTime = 0; }
            }
        }

        internal void CloneStates()
        {
            var copy = new Dictionary<string, AnimationState>();
            foreach (var pair in states)
                copy[pair.Key] = new AnimationState { mode = pair.Value.mode, clipSpeed = pair.Value.clipSpeed };
            states = copy;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Ignores both arguments, unlike Unity, which sets the named Animator parameter.
        /// </summary>
        public void SetBool(string name, bool value) { }
    }
}
