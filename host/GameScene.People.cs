using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The people of a scene: talkers, dialog sequences, zones that start them, NPCs that walk
    /// and act.
    /// </summary>
    public sealed partial class GameScene
    {
        /// <summary>Someone who talks (E near them): their dialogs are the terms
        /// Dialog/&lt;scene id&gt;/&lt;name&gt;_&lt;index, or percent on a road&gt;_&lt;n&gt;.</summary>
        public DialogSystem Talker(string name, float x, Transform parent = null)
        {
            var go = Make.Go(name, parent ?? Static);
            go.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(go, name, "Middleground");
            return go.AddComponent<DialogSystem>();
        }

        /// <summary>Talkers that speak in turn, with input locked, once notified (a zone); at
        /// the end the scene's sequence <paramref name="endGroup"/> runs, if given.</summary>
        public DialogSequence Conversation(string name, int endGroup, params (string Name, float X)[] speakers)
        {
            var go = Make.Go(name, Static);
            foreach (var (speaker, x) in speakers) Talker(speaker, x, go.transform);
            var sequence = go.AddComponent<DialogSequence>();
            if (endGroup >= 0) sequence.OnSequenceEnd += () => Scene.EnableLogicSequence(endGroup);
            return sequence;
        }

        /// <summary>A zone that notifies its listeners once, when the hero first enters it.</summary>
        public EventTrigger Zone(string name, float x, params GameObject[] listeners)
        {
            var go = Make.Go(name, Static);
            go.transform.position = new Vector3(x, 0f, 0f);
            Make.Box(go, 1f, 4f, true);
            var zone = go.AddComponent<EventTrigger>();
            zone.Type = EventTriggerType.Notificator;
            zone.Listeners = listeners;
            return zone;
        }

        /// <summary>A person who walks to the waypoints (x) and acts (states Action1..N) as the
        /// tree says (NPCMove, NPCAction), from when they are first active; PlayAnimation tasks
        /// play the actions too.</summary>
        public NPC Npc(string name, float x, Transform parent, float[] waypoints, int actions, params Task[] tree)
        {
            var go = Make.Go(name, parent);
            go.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(go, name, "Middleground");
            var states = Enumerable.Range(1, actions).Select(i => "Action" + i).ToArray();
            Make.Animator(go, Make.Controller(name, new[] { "Idle", "Walk" }.Concat(states).ToArray()));
            go.AddComponent<AnimationListener>().Animations = states;
            var npc = go.AddComponent<NPC>();
            npc.Waypoints = waypoints.Select(w => new Vector3(w, 0f, 0f)).ToArray();
            go.AddComponent<BehaviorTree>().RootTask = new Sequence { Children = tree.ToList() };
            return npc;
        }
    }
}
