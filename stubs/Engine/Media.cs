// Stand-in for the engine's audio, animation and rendering parts: no sound and no pictures, only
// the state the game's scripts read back (clip lengths, animator states, colours, enabled flags).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float clipLength;

        public float length => clipLength;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, clipLength = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    /// <summary>Plays nothing; a clip counts as playing until its length has passed, or for ever
    /// while looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] private bool playing;
        [NonSerialized] private float startTime;

        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() => playing = false;
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
        public int shortNameHash => Animator.StringToHash(stateName ?? "");
        public bool IsName(string name) => name == stateName;
    }

    /// <summary>Runs the states the host gives it: a trigger or Play enters the state of that name,
    /// a state with a length passes to the next one when the length is over, and each state's
    /// behaviours get OnStateEnter and OnStateUpdate.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        private List<State> states = new List<State>();
        private State current;
        private State pending;
        private bool entered;
        private float stateTime;
        [NonSerialized] private readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        private sealed class State
        {
            internal string name;
            internal float length;
            internal string next;
            internal StateMachineBehaviour[] behaviours;
        }

        /// <summary>
        /// This is the 32-bit FNV-1a hash over UTF-16 chars. Unity's StringToHash uses a different
        /// function, so hashes taken from the engine will not match these.
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        /// <summary>
        /// In Unity a trigger is a parameter that transitions read, but this jumps straight to the
        /// state of the same name on the next Tick. A name with no state leaves any earlier pending
        /// state in place.
        /// </summary>
        public void SetTrigger(string name) => pending = states.Find(s => s.name == name) ?? pending;
        public void Play(string stateName) => SetTrigger(stateName);
        /// <summary>
        /// Values are only stored here and drive no transition, whereas Unity's transitions can
        /// test integer parameters.
        /// </summary>
        public void SetInteger(string name, int value) => integers[name] = value;

        /// <summary>
        /// layerIndex is ignored because this stub keeps one state list, where Unity keeps one per
        /// layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(current?.name, current != null && current.length > 0 ? stateTime / current.length : 0f);

        internal void AddState(string name, float length, string next, StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, length = length, next = next, behaviours = behaviours ?? new StateMachineBehaviour[0] });
            if (current == null)
            {
                current = states[0];
            }
        }

        internal void Tick(float dt)
        {
            if (current == null)
            {
                return;
            }
            if (pending != null)
            {
                State next = pending;
                pending = null;
                Enter(next);
            }
            else if (!entered)
            {
                Enter(current);
            }
            else
            {
                stateTime += dt * speed;
                if (current.length > 0f && stateTime >= current.length && current.next != null)
                {
                    Enter(states.Find(s => s.name == current.next) ?? current);
                }
            }
            foreach (StateMachineBehaviour b in current.behaviours)
            {
                try
                {
                    b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
                }
                catch (Exception e)
                {
                    StandIn.Engine.Report(e, b.GetType().Name + ".OnStateUpdate on " + name);
                }
            }
        }

        private void Enter(State state)
        {
            current = state;
            stateTime = 0f;
            entered = true;
            foreach (StateMachineBehaviour b in state.behaviours)
            {
                try
                {
                    b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
                }
                catch (Exception e)
                {
                    StandIn.Engine.Report(e, b.GetType().Name + ".OnStateEnter on " + name);
                }
            }
        }
    }

    /// <summary>A blank picture.</summary>
    public class Texture : Object { }

    /// <summary>A blank picture for UI images.</summary>
    public sealed class Sprite : Object { }

    /// <summary>A blank surface.</summary>
    public sealed class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour { }

    public class ParticleSystem : Component
    {
        [NonSerialized] private float rate;

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Writes through to its particle system, as the engine's modules do.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public float rateOverTime
            {
                get { return system.rate; }
                set { system.rate = value; }
            }
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }
}
