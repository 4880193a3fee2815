using UnityEngine;

namespace Host
{
    /// <summary>
    /// The story's scenes after the depot: each holds its sequence script and only the objects
    /// its fields name.
    /// </summary>
    public static class StoryScenes
    {
        /// <summary>14, the ending (SequenceE51): walking home the hero slows (zone at 6), coughs
        /// and falls (zone at 10); the hunter comes through the door (20) and speaks twice, then
        /// shoots; the credits and the quote follow, then the menu.</summary>
        public static void Ending()
        {
            var scene = GameScene.Build(SceneType.CivilStation, 22f, 3f);
            scene.Sequence(0, new ShowSceneInfoPanel());
            // Leaving by train instead of walking home ends the game with the end card.
            scene.Sequence(1, new ChangePlayerInputState { Enabled = false }, new ShowFinal());
            scene.Door("Train Door", 1f, 1);
            var go = Make.Go("Ending", scene.Static);
            AudioSource Source(string name, bool play)
            {
                var source = Make.Go(name, go.transform).AddComponent<AudioSource>();
                source.clip = AudioClip.Create(name, 60f);
                source.loop = true;
                if (play) source.Play();
                return source;
            }
            var door = Make.Go("Home Door", scene.Static, typeof(InteractiveTrigger), typeof(Door));
            door.transform.position = new Vector3(20f, 0f, 0f);
            Make.Renderer(door, "Home Door", "Middleground");
            var hunter = scene.Talker("Hunter", 23f);
            var states = Make.Controller("Hunter", "Idle", "Walk", "Smoke", "Reload");
            states.AddState("Shoot", 1f);
            Make.Animator(hunter.gameObject, states);
            var second = scene.Talker("Hunter2", 23f, hunter.transform);
            hunter.gameObject.AddComponent<InteractiveTrigger>().Listeners = new[] { go };
            second.gameObject.AddComponent<InteractiveTrigger>().Listeners = new[] { go };
            var cigarette = Make.Go("Cigarette", hunter.transform);
            Make.Renderer(cigarette, "Cigarette", "Middleground");
            var canvas = Make.Ui("Final Canvas", go.transform, typeof(Canvas));
            canvas.GetComponent<Canvas>().sortingOrder = 1001;
            canvas.SetActive(false);
            go.AddComponent<SequenceE51>().Set("_onPlayerFall", Sound.Wrap(AudioClip.Create("Fall", 1f)))
                .Set("_onShoot", Sound.Wrap(AudioClip.Create("Shot", 1f)))
                .Set("_creditsMusic", Sound.Wrap(AudioClip.Create("Credits Music", 60f)))
                .Set("_civilSoundTheme", Source("Civil Theme", true)).Set("_finalMusic", Source("Final Music", false))
                .Set("_door", door.GetComponent<InteractiveTrigger>()).Set("_hunterAnimator", hunter.GetComponent<Animator>())
                .Set("_message1", hunter).Set("_message2", second)
                .Set("_shootAnimationClip", AnimationClip.Create("Shoot", 1f)).Set("_cigarett", cigarette)
                .Set("_finalCanvas", canvas).Set("_titlesHeader", Make.Label("Header", canvas.transform, ""))
                .Set("_titlesNames", Make.Label("Names", canvas.transform, ""))
                .Set("_finalQuote", Make.Label("Quote", canvas.transform, "Every road leads home in the end."));
            scene.Zone("Home Zone", 6f, go);
            scene.Zone("Last Zone", 10f, go);
        }
    }
}
