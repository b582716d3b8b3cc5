// Stand-in for the Unity engine: an animator that plays named states of a controller, moves
// between them on bool and trigger parameters, and sends animation events by method name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Controller data, as a scene holds it: states (the first is the entry) with a length in
    /// seconds and events at normalized times, and transitions on one parameter each.
    /// </summary>
    public class RuntimeAnimatorController
    {
        internal readonly List<AnimatorState> states = new List<AnimatorState>();
        internal readonly List<(string from, string to, string parameter, bool value)> transitions = new List<(string, string, string, bool)>();

        public RuntimeAnimatorController State(string name, float length, params (float time, string method)[] events)
        {
            states.Add(new AnimatorState { name = name, length = length, events = events });
            return this;
        }

        /// <summary>
        /// From a state (null: from any other state) to another when the parameter has the value.
        /// </summary>
        public RuntimeAnimatorController Transition(string from, string to, string parameter, bool value = true)
        {
            transitions.Add((from, to, parameter, value));
            return this;
        }
    }

    internal class AnimatorState
    {
        internal string name;
        internal float length;
        internal (float time, string method)[] events;

        internal bool Is(int hash)
        {
            return Animator.StringToHash(name) == hash || Animator.StringToHash(name.Split('.').Last()) == hash;
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorState state;
        public float normalizedTime;

        public float length { get { return state.length; } }
        public int shortNameHash { get { return Animator.StringToHash(state.name.Split('.').Last()); } }

        public bool IsName(string name)
        {
            return state.Is(Animator.StringToHash(name));
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        [NonSerialized]
        AnimatorState current;
        [NonSerialized]
        float time;
        [NonSerialized]
        Dictionary<int, bool> parameters = new Dictionary<int, bool>();
        [NonSerialized]
        HashSet<int> triggers = new HashSet<int>();

        public static int StringToHash(string name)
        {
            // FNV-1a: the same name gives the same hash in every run.
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        AnimatorState Current
        {
            get { return current ?? (current = runtimeAnimatorController.states[0]); }
        }

        void Enter(AnimatorState state)
        {
            current = state;
            time = 0;
        }

        public void Play(string stateName)
        {
            CrossFade(StringToHash(stateName), 0);
        }

        /// <summary>
        /// Switches at once; the blend time is not played.
        /// </summary>
        public void CrossFade(int stateHash, float transitionDuration)
        {
            Enter(runtimeAnimatorController.states.First(s => s.Is(stateHash)));
        }

        public void SetBool(int id, bool value)
        {
            parameters[id] = value;
        }

        public void SetTrigger(int id)
        {
            parameters[id] = true;
            triggers.Add(id);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = Current, normalizedTime = time / Current.length };
        }

        /// <summary>
        /// Takes the first transition whose condition holds, then plays on and sends the events
        /// that the state's time passes.
        /// </summary>
        internal void Advance(float dt)
        {
            foreach ((string from, string to, string parameter, bool value) in runtimeAnimatorController.transitions)
            {
                int id = StringToHash(parameter);
                bool holds = (parameters.TryGetValue(id, out bool set) && set) == value;
                if ((from == null ? Current.name != to : Current.name == from) && holds)
                {
                    if (triggers.Contains(id))
                    {
                        parameters[id] = false;
                    }
                    Enter(runtimeAnimatorController.states.First(s => s.name == to));
                    break;
                }
            }
            AnimatorState playing = Current;
            float before = time / playing.length;
            time += dt * speed;
            float after = time / playing.length;
            foreach ((float at, string method) in playing.events)
            {
                if (before < at && at <= after && current == playing)
                {
                    Engine.SendToObject(gameObject, method);
                }
            }
        }
    }
}
