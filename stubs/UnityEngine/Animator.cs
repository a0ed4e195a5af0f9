// Stand-in for the engine's Animator. The host's scene gives each animator its states (clip length,
// looping, the state a finished clip goes on to, clip events, at most one moved transform) and its
// transitions (a trigger, or a bool becoming true or false). Time advances by speed x game time / clip
// length; a clip event calls its method on the animator object's scripts, as SendMessage does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>A clip event: at a normalized time, the named method with an int or float argument.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
    }

    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public bool loop;
        public string next;
        public AnimationEvent[] events = new AnimationEvent[0];
        /// <summary>Path below the animator's object of the transform the clip moves, from one local position to another.</summary>
        public string movedPath;
        public Vector3 moveFrom, moveTo;
    }

    public class AnimatorTransition
    {
        public string parameter;
        /// <summary>null: a trigger; true or false: the bool becoming that value.</summary>
        public bool? becomes;
        public string to;
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public int fullPathHash { get { return Animator.StringToHash(name ?? ""); } }
        public bool IsName(string stateName) { return name == stateName; }
    }

    public class Animator : Behaviour
    {
        public AnimatorState[] states = new AnimatorState[0];
        public AnimatorTransition[] transitions = new AnimatorTransition[0];
        public float speed = 1f;
        public bool applyRootMotion;
        public AnimatorUpdateMode updateMode;

        AnimatorState current;
        float time;
        int jumps;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<string, bool> seenBools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();

        /// <summary>The parameters set so far, for the host's screen.</summary>
        public IReadOnlyDictionary<string, object> Parameters { get { return parameters; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        AnimatorState Current { get { return current ?? (current = states.FirstOrDefault()); } }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name = Current == null ? null : Current.name, normalizedTime = time };
        }

        public void Play(string stateName) { Play(StringToHash(stateName), 0, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            AnimatorState state = states.FirstOrDefault(s => StringToHash(s.name) == stateNameHash);
            if (state == null) return;
            current = state;
            time = normalizedTime;
            jumps++;
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        /// <summary>One fixed step: transitions, then the clip's time, its events and its moved transform.</summary>
        internal void Step(float dt)
        {
            if (!enabled || Current == null) return;
            Dictionary<string, bool> seen = new Dictionary<string, bool>(seenBools);
            foreach (AnimatorTransition tr in transitions)
            {
                bool fire;
                if (tr.becomes == null) fire = triggers.Remove(tr.parameter);
                else
                {
                    bool value = GetBool(tr.parameter);
                    seen.TryGetValue(tr.parameter, out bool before);
                    fire = value == tr.becomes.Value && value != before;
                    seenBools[tr.parameter] = value;
                }
                if (fire) Play(tr.to);
            }
            AnimatorState state = Current;
            float from = time, to = time + speed * dt / state.length;
            time = to;
            int jumpsBefore = jumps;
            int last = state.loop ? (int)to : 0;
            for (int k = (int)from; k <= last && jumps == jumpsBefore; k++)
                foreach (AnimationEvent e in state.events)
                {
                    float at = k + e.time;
                    if (at <= from || at > to || jumps != jumpsBefore) continue;
                    object arg = e.floatParameter != 0 ? (object)e.floatParameter : e.intParameter;
                    gameObject.SendMessage(e.functionName, arg);
                }
            if (jumps == jumpsBefore && !state.loop && time >= 1f && state.next != null) Play(state.next);
            Move();
        }

        void Move()
        {
            AnimatorState state = Current;
            if (state.movedPath == null) return;
            Transform moved = state.movedPath.Split('/').Aggregate(transform, (t, n) => t == null ? null : t.children.FirstOrDefault(c => c.name == n));
            if (moved == null) return;
            float share = state.loop ? time - (float)System.Math.Floor(time) : Mathf.Clamp01(time);
            moved.localPosition = Vector3.Lerp(state.moveFrom, state.moveTo, share);
        }
    }
}
