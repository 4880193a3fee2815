// Stand-in for Unity's animation system (Unity engine, not available here): Animator,
// RuntimeAnimatorController, AnimationClip, AnimationEvent, AnimatorStateInfo and
// StateMachineBehaviour. Clips are art and so are placeholders: the host gives a controller its
// states (a clip of a length, with the animation events the scripts wait for, an optional state
// that follows when a clip ends, and behaviours) and its parameter transitions. The Animator
// keeps its parameters, plays states, fires their events by name on its object when their time
// is reached, and sends OnStateEnter/OnStateUpdate/OnStateExit to the state's behaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
        public Object objectReferenceParameter;

        public AnimationEvent()
        {
        }

        public AnimationEvent(float time, string functionName, int intParameter = 0)
        {
            this.time = time;
            this.functionName = functionName;
            this.intParameter = intParameter;
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool isLooping;
        public AnimationEvent[] events = new AnimationEvent[0];

        /// <summary>A blank placeholder clip of that name and length.</summary>
        public static AnimationClip Create(string name, float length, bool loop = false, params AnimationEvent[] events)
        {
            return new AnimationClip { name = name, length = length, isLooping = loop, events = events };
        }

    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }

        public int nameHash
        {
            get { return fullPathHash; }
        }

    }

    /// <summary>An animator controller asset: its layers, states and transitions.</summary>
    public class RuntimeAnimatorController : Object
    {
        public class State
        {
            public string Name;
            public AnimationClip Clip;
            public string Next;
            public List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
        }

        public class Transition
        {
            public string From;
            public string To;
            public string Parameter;
            public bool Value;
            public bool Number;
            public float Threshold;
        }

        public List<string> Layers = new List<string> { "Base Layer" };
        public List<State> States = new List<State>();
        public List<Transition> Transitions = new List<Transition>();
        public string DefaultState;

        public AnimationClip[] animationClips
        {
            get { return States.Where(s => s.Clip != null).Select(s => s.Clip).Distinct().ToArray(); }
        }

        /// <summary>Adds a state playing a placeholder clip; next, if given, follows when the clip
        /// has played once. The first state added is the default.</summary>
        public State AddState(string stateName, float length = 1f, bool loop = false, string next = null, params AnimationEvent[] events)
        {
            var state = new State { Name = stateName, Clip = AnimationClip.Create(stateName, length, loop, events), Next = next };
            States.Add(state);
            if (DefaultState == null) DefaultState = stateName;
            return state;
        }

        /// <summary>From a state (or any state, for null) to another when a bool parameter takes
        /// that value or a trigger is set.</summary>
        public void AddTransition(string from, string to, string parameter, bool value = true)
        {
            Transitions.Add(new Transition { From = from, To = to, Parameter = parameter, Value = value });
        }

        /// <summary>From a state (or any state, for null) to another when a float or int parameter
        /// is greater (or, with greater false, less) than the threshold.</summary>
        public void AddTransition(string from, string to, string parameter, float threshold, bool greater)
        {
            Transitions.Add(new Transition { From = from, To = to, Parameter = parameter, Value = greater, Number = true, Threshold = threshold });
        }

        internal State Find(int hash)
        {
            return States.FirstOrDefault(s => Animator.StringToHash(s.Name) == hash);
        }
    }

    public class Animator : Behaviour
    {
        private class Layer
        {
            public RuntimeAnimatorController.State State;
            public float Time;
            public float Weight;
            public bool Entered;
            public RuntimeAnimatorController.State Pending;
            public float PendingTime;
        }

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        private Dictionary<int, float> _floats = new Dictionary<int, float>();
        private Dictionary<int, int> _ints = new Dictionary<int, int>();
        private Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private HashSet<int> _triggers = new HashSet<int>();
        [NonSerialized] private Layer[] _layers;

        static Animator()
        {
            PlayerLoop.Animate += UpdateAll;
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xffffffff;
            foreach (var b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xedb88320 : crc >> 1;
            }
            return (int)~crc;
        }

        /// <summary>
        /// Built once, on first use. Assigning another controller later keeps these layers and
        /// their current states, whereas Unity rebinds the Animator and starts the new controller's
        /// default states.
        /// </summary>
        private Layer[] Layers
        {
            get
            {
                if (_layers != null) return _layers;
                var count = runtimeAnimatorController == null ? 1 : runtimeAnimatorController.Layers.Count;
                _layers = new Layer[count];
                for (var i = 0; i < count; i++) _layers[i] = new Layer { Weight = i == 0 ? 1f : 0f };
                var start = runtimeAnimatorController?.Find(StringToHash(runtimeAnimatorController.DefaultState ?? ""));
                if (start != null) _layers[0].Pending = start;
                return _layers;
            }
        }

        public int layerCount
        {
            get { return Layers.Length; }
        }

        /// <summary>
        /// Any name or id is accepted and stored without a word, where Unity logs a warning when
        /// the controller declares no such parameter.
        /// </summary>
        public void SetFloat(string name, float value) { _floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public void SetInteger(string name, int value) { _ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _ints[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public void SetTrigger(string name) { _triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { _triggers.Add(id); }
        public void ResetTrigger(string name) { _triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { _triggers.Remove(id); }

        public int GetLayerIndex(string layerName)
        {
            return runtimeAnimatorController == null ? -1 : runtimeAnimatorController.Layers.IndexOf(layerName);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex >= 0 && layerIndex < Layers.Length) Layers[layerIndex].Weight = weight;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>Switches the layer's state at the animator's next update, as in Unity; an
        /// unknown state is reported and ignored.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var state = runtimeAnimatorController?.Find(stateNameHash);
            if (state == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found (" + name + ")");
                return;
            }
            // A negative layer always means layer 0 here, and a too-large one means the last
            // layer. In Unity, -1 plays the first state of that name found on any layer.
            var target = Layers[layer < 0 ? 0 : Math.Min(layer, Layers.Length - 1)];
            target.Pending = state;
            target.PendingTime = float.IsNegativeInfinity(normalizedTime) ? (target.State == state ? -1f : 0f) : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var layer = Layers[layerIndex];
            if (layer.State == null) return new AnimatorStateInfo();
            return Info(layer, layerIndex);
        }

        private AnimatorStateInfo Info(Layer layer, int layerIndex)
        {
            var length = layer.State.Clip == null ? 1f : layer.State.Clip.length;
            var layerName = runtimeAnimatorController.Layers[layerIndex];
            return new AnimatorStateInfo
            {
                shortNameHash = StringToHash(layer.State.Name),
                fullPathHash = StringToHash(layerName + "." + layer.State.Name),
                normalizedTime = length > 0f ? layer.Time / length : 1f,
                length = length,
                loop = layer.State.Clip != null && layer.State.Clip.isLooping
            };
        }

        private static void UpdateAll()
        {
            foreach (var animator in Object.FindObjectsOfType<Animator>())
            {
                if (animator.enabled && animator.runtimeAnimatorController != null) animator.Step(Time.deltaTime * animator.speed);
            }
        }

        private void Step(float dt)
        {
            for (var i = 0; i < Layers.Length && !_destroyed; i++)
            {
                var layer = Layers[i];
                // Only layer 0 checks the controller's transitions, so other layers change state
                // only through Play or a state's Next. In Unity, every layer's state machine
                // evaluates its own transitions.
                if (i == 0) ApplyTransitions(layer);
                if (layer.Pending != null)
                {
                    var next = layer.Pending;
                    var time = layer.PendingTime;
                    layer.Pending = null;
                    if (time >= 0f || layer.State != next) Enter(layer, i, next, Math.Max(time, 0f) * (next.Clip?.length ?? 1f));
                    continue;
                }
                if (layer.State == null) continue;
                Advance(layer, i, dt);
            }
        }

        private void ApplyTransitions(Layer layer)
        {
            foreach (var t in runtimeAnimatorController.Transitions)
            {
                if (t.From != null && (layer.State == null || layer.State.Name != t.From)) continue;
                if (layer.State != null && layer.State.Name == t.To) continue;
                var hash = StringToHash(t.Parameter);
                bool fired;
                if (t.Number)
                {
                    var number = _floats.TryGetValue(hash, out var f) ? f : _ints.TryGetValue(hash, out var n) ? n : 0f;
                    fired = t.Value ? number > t.Threshold : number < t.Threshold;
                }
                else if (_triggers.Contains(hash))
                {
                    fired = t.Value;
                    if (fired) _triggers.Remove(hash);
                }
                else
                {
                    fired = _bools.TryGetValue(hash, out var value) && value == t.Value;
                }
                if (!fired) continue;
                // The switch is made whole at the next step, with no blend, transition duration or
                // exit time, all of which Unity transitions can have.
                layer.Pending = runtimeAnimatorController.States.FirstOrDefault(s => s.Name == t.To);
                layer.PendingTime = 0f;
                return;
            }
        }

        private void Enter(Layer layer, int index, RuntimeAnimatorController.State state, float time)
        {
            if (layer.State != null && layer.Entered)
            {
                var info = Info(layer, index);
                foreach (var b in layer.State.Behaviours) b.OnStateExit(this, info, index);
            }
            layer.State = state;
            layer.Time = time;
            layer.Entered = true;
            var enterInfo = Info(layer, index);
            foreach (var b in state.Behaviours) b.OnStateEnter(this, enterInfo, index);
            if (time <= 0f) FireEvents(state.Clip, -1f, 0f);
        }

        private void Advance(Layer layer, int index, float dt)
        {
            var clip = layer.State.Clip;
            var before = layer.Time;
            layer.Time += dt;
            if (clip != null)
            {
                if (clip.isLooping && clip.length > 0f)
                {
                    var from = before;
                    var to = layer.Time;
                    while (to >= clip.length && clip.length > 0f)
                    {
                        FireEvents(clip, from, clip.length);
                        to -= clip.length;
                        from = -1f;
                    }
                    FireEvents(clip, from, to);
                    // Time wraps back into the clip, so the normalizedTime of a looping state
                    // stays below 1 here. In Unity its integer part counts the loops played.
                    layer.Time = to;
                }
                else
                {
                    FireEvents(clip, before, Math.Min(layer.Time, clip.length));
                }
            }
            if (_destroyed || layer.State == null) return;
            var info = Info(layer, index);
            foreach (var b in layer.State.Behaviours) b.OnStateUpdate(this, info, index);
            if (clip != null && !clip.isLooping && layer.Time >= clip.length && layer.State.Next != null && layer.Pending == null)
            {
                layer.Pending = runtimeAnimatorController.States.FirstOrDefault(s => s.Name == layer.State.Next);
                layer.PendingTime = 0f;
            }
        }

        /// <summary>Fires the events whose time is in (from, to], by name, on every behaviour of
        /// this object, as Unity's animation events do.</summary>
        private void FireEvents(AnimationClip clip, float from, float to)
        {
            if (clip == null) return;
            foreach (var evt in clip.events)
            {
                if (evt.time <= from || evt.time > to) continue;
                foreach (var mb in GetComponents<MonoBehaviour>())
                {
                    if (Messages.Find(mb.GetType(), evt.functionName, 1) is var withArg && withArg != null)
                    {
                        var p = withArg.GetParameters()[0].ParameterType;
                        object arg = p == typeof(int) ? evt.intParameter : p == typeof(float) ? evt.floatParameter : p == typeof(string) ? evt.stringParameter
                            : p.IsEnum ? Enum.ToObject(p, evt.intParameter) : typeof(Object).IsAssignableFrom(p) ? evt.objectReferenceParameter : evt;
                        Messages.Send(mb, evt.functionName, arg);
                    }
                    else
                    {
                        Messages.Send(mb, evt.functionName);
                    }
                }
            }
        }
    }
}
