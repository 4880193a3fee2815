using UnityEngine;

namespace Host
{
    /// <summary>
    /// The story's scenes after the depot: each holds its sequence script and only the objects
    /// its fields name.
    /// </summary>
    public static class StoryScenes
    {
        /// <summary>The common station shape: the level (0..30, the hero at 3), the level's
        /// banner (after the passengers' results, at an act's stations), the train door (x 25)
        /// loading Next unless <paramref name="door"/> is false, and the train outside (x 16) where
        /// the script changes it.</summary>
        private static GameScene Station(SceneType type, bool results, bool train, bool door = true)
        {
            var scene = GameScene.Build(type, 30f, 3f);
            if (results) scene.Sequence(0, new ShowPassangersResult(), new ShowSceneInfoPanel());
            else scene.Sequence(0, new ShowSceneInfoPanel());
            scene.Sequence(door ? 1 : 10, new LoadLevel { SceneToLoad = SceneToLoad.Next });
            if (door) scene.Door("Train Door", 25f, 1);
            if (train) Train.Outside(scene.Static, 16f);
            return scene;
        }

        private static GameObject Prop(GameScene scene, string name, float x, float y = 0f, Transform parent = null)
        {
            var go = Make.Go(name, parent ?? scene.Static);
            go.transform.position = new Vector3(x, y, 0f);
            Make.Renderer(go, name, "Middleground");
            return go;
        }

        private static Transform Mark(GameScene scene, string name, float x)
        {
            var mark = Make.Go(name, scene.Static).transform;
            mark.position = new Vector3(x, 0f, 0f);
            return mark;
        }

        /// <summary>The code of the next door: a note (E reads it onto the code patch).</summary>
        private static CodeSource Code(GameScene scene, float x, float y = 0f)
        {
            var go = Prop(scene, "Code", x, y);
            go.AddComponent<Note>().Set("_usedTerm", "Notes/Code").NoteObject = Assets.Interface.Notes[0];
            return go.AddComponent<CodeSource>();
        }

        /// <summary>A talker whose talk, once over, notifies <paramref name="listener"/>.</summary>
        private static GameObject Talker(GameScene scene, string name, float x, GameObject listener)
        {
            var talker = scene.Talker(name, x).gameObject;
            talker.AddComponent<InteractiveTrigger>().Listeners = new[] { listener };
            return talker;
        }

        /// <summary>Two passengers standing on the platform.</summary>
        private static GameObject Passengers(GameScene scene, string name, float x, float y = 0f)
        {
            var group = Make.Go(name, scene.Static);
            for (var i = 1; i <= 2; i++) Prop(scene, name + " " + i, x + i, y, group.transform);
            return group;
        }

        /// <summary>5: after the boss's talk (x 10) he waits at the train and the code (x 12)
        /// shows.</summary>
        public static void A05()
        {
            var scene = Station(SceneType.CivilStation, false, false);
            var go = Make.Go("Sequence", scene.Static);
            go.AddComponent<SequenceA05>().Set("_bossOnStart", Talker(scene, "Boss", 10f, go))
                .Set("_bossOnEnd", Prop(scene, "Boss At Train", 22f)).Set("_code", Code(scene, 12f).gameObject);
        }

        /// <summary>7, act 1's last station: the briefing (zone 9, boss at 12); behind a fade the
        /// cargo is gone, its lid opens, the delivered passengers leave, the code and the new
        /// passengers show and the train outside becomes Type1.</summary>
        public static void A07()
        {
            var scene = Station(SceneType.CivilStation, true, true);
            var briefing = scene.Conversation("Briefing", -1, ("Boss", 12f));
            scene.Zone("Briefing Zone", 9f, briefing.gameObject);
            var lid = Prop(scene, "Cargo Lid", 14f, 0.5f);
            lid.AddComponent<InteractiveTrigger>().Paused = true;
            var open = lid.AddComponent<Interactive>();
            open.ReadyByDefault = true;
            open.InteractOnce = true;
            open.Interacted = Make.Sprite("Cargo Lid Open");
            briefing.gameObject.AddComponent<SequenceA07>().Set("_cargoSprite", Prop(scene, "Cargo", 14f))
                .Set("_lidToOpen", lid.GetComponent<InteractiveTrigger>()).Set("_code", Code(scene, 10f).gameObject)
                .Set("_passangersToHide", Passengers(scene, "Passengers", 5f)).Set("_newPassangersOnEnd", Passengers(scene, "New Passengers", 18f))
                .Set("_bossOnStart", briefing.transform.Find("Boss").gameObject).Set("_bossOnEnd", Prop(scene, "Boss At Train", 22f));
        }

        /// <summary>8, the metro (hostile): E at the worker (x 8) → his talk; he runs to the
        /// train (x 14) and repairs it (the Repair clip's end notifies key 4): the cargo and the
        /// worker at the train show, the train outside is Empty. The code (x 20) opens the train's
        /// door pad (x 25).</summary>
        public static void A17()
        {
            var scene = Station(SceneType.Hostile, false, true, false);
            var worker = scene.Talker("Worker", 8f);
            worker.NotificationKey = 2;
            var states = Make.Controller("Worker", "Idle", "Run");
            states.AddState("Repair", 2f, false, null, new AnimationEvent(1.9f, "NotifyListeners", 4));
            Make.Animator(worker.gameObject, states);
            worker.gameObject.AddComponent<SequenceA17>().Set("_runTo", Mark(scene, "Worker Run Target", 14f))
                .Set("_npcEnd", scene.Talker("Worker2", 14f).gameObject).Set("_cargo", Prop(scene, "Cargo", 15f));
            scene.Keypad("Train Door Keypad", 25f, Code(scene, 20f), null);
        }

        /// <summary>9: after the boss's talk (x 10) the car (x 20) is off, the delivered
        /// passengers leave, the boss waits at the train, the code shows at x 12, the train
        /// outside becomes Type3 and the hero stands before the car.</summary>
        public static void B19()
        {
            var scene = Station(SceneType.CivilStation, true, true);
            var go = Make.Go("Sequence", scene.Static);
            var car = Prop(scene, "Car", 20f);
            car.AddComponent<InteractiveTrigger>();
            go.AddComponent<SequenceB19>().Set("_carToDisable", car.AddComponent<Interactive>())
                .Set("_passangersToHide", Passengers(scene, "Passengers", 5f)).Set("_bossOnStart", Talker(scene, "Boss", 10f, go))
                .Set("_bossOnEnd", Prop(scene, "Boss At Train", 22f)).Set("_code", Code(scene, 12f, -30f).gameObject)
                .Set("_codeEndPosition", Mark(scene, "Code End", 12f));
        }

        /// <summary>10: after the talk (zone 9, boss at 12), behind a fade, the hero stands at 18,
        /// the locked door takes the door's place (20), the fore shows and the code moves to
        /// x 14.</summary>
        public static void B27()
        {
            var scene = Station(SceneType.CivilStation, false, false);
            var talk = scene.Conversation("Talk", -1, ("Boss", 12f));
            scene.Zone("Talk Zone", 9f, talk.gameObject);
            var sequence = talk.gameObject.AddComponent<SequenceB27>();
            sequence.EndSequencePlayerPosition = Mark(scene, "Hero Mark", 18f);
            sequence.DoorToReplace = Prop(scene, "Door", 20f).AddComponent<Door>();
            sequence.LockedDoor = Prop(scene, "Locked Door", 20f, -30f).AddComponent<Door>();
            sequence.ForeToShow = Prop(scene, "Fore", 20f).GetComponent<SpriteRenderer>();
            sequence.ForeToShow.enabled = false;
            sequence.Code = Code(scene, 14f, -30f).transform;
            sequence.EndCodePosition = Mark(scene, "Code End", 14f);
        }

        /// <summary>11: after the boss's talk (x 10) as in 9, the train outside becomes Type4;
        /// behind a fade the cargo (x 14) shows.</summary>
        public static void D31()
        {
            var scene = Station(SceneType.CivilStation, true, true);
            var go = Make.Go("Sequence", scene.Static);
            go.AddComponent<SequenceD31>().Set("_spriteToEnable", Prop(scene, "Cargo", 14f))
                .Set("_passangersToHide", Passengers(scene, "Passengers", 5f)).Set("_bossOnStart", Talker(scene, "Boss", 10f, go))
                .Set("_bossOnEnd", Prop(scene, "Boss At Train", 22f)).Set("_code", Code(scene, 12f, -30f).gameObject)
                .Set("_codeEndPosition", Mark(scene, "Code End", 12f));
        }

        /// <summary>12: after the boss's talk (x 10) the delivered passengers leave, the boss
        /// waits at the train, the code (x 12) comes down and the train outside is Empty.</summary>
        public static void E43()
        {
            var scene = Station(SceneType.CivilStation, true, true);
            var go = Make.Go("Sequence", scene.Static);
            go.AddComponent<SequenceE43>().Set("_passangersToHide", Passengers(scene, "Passengers", 5f))
                .Set("_bossOnStart", Talker(scene, "Boss", 10f, go)).Set("_bossOnEnd", Prop(scene, "Boss At Train", 22f))
                .Set("_code", Code(scene, 12f));
        }

        /// <summary>13 (hostile): two key panels (x 8, 12); once both are used the gate (x 20)
        /// opens (its Open clip disables it, which takes its bar away) and the way to the train
        /// door is open, past the zombies behind the gate.</summary>
        public static void E49()
        {
            var scene = Station(SceneType.Hostile, false, false);
            var gate = Prop(scene, "Gate", 20f);
            var listener = gate.AddComponent<InteractiveTriggerListener>();
            var states = Make.Controller("Gate", "Closed");
            states.AddState("Open", 0.5f, false, null, new AnimationEvent(0.4f, "Disable"));
            Make.Animator(gate, states);
            gate.AddComponent<InteractiveAnimation>().Cases = new[]
            {
                new InteractiveAnimation.InteractiveAnimationCase { ListenKey = 0, Animation = "Open", Interruptable = true, SoundToPlay = Sound.Wrap(AudioClip.Create("Gate Open", 1f)) }
            };
            gate.AddComponent<DestroyTrigerListener>().ComponentToDestroy = Make.Box(Make.Go("Bar", gate.transform), 0.5f, 4f);
            foreach (var x in new[] { 8f, 12f })
            {
                var panel = Prop(scene, "Key Panel " + x, x);
                panel.AddComponent<Interactive>().ReadyByDefault = true;
                panel.AddComponent<E49KeyPanel>().Set("_toActivate", listener);
            }
            Blasts(scene);
        }

        /// <summary>E49's zombies behind the gate, turned away: an explosive zombie (x 21) with
        /// three fast ones at its back (shot, they come at the hero and the gate's bar holds them
        /// in its blast); out of earshot of that, past the train door, a barrel (27.5) with four
        /// fast zombies at its back: reached once the gate is open, one shot from behind them
        /// blows it (from the bar it lies at the pistol's reach, and shots there are heard).</summary>
        private static void Blasts(GameScene scene)
        {
            Scenes.PlaceEnemy(scene, Assets.ExplosiveEnemy, "Explosive Zombie", 21f, SightOrientation.Right);
            foreach (var x in new[] { 21.7f, 22.2f, 22.7f }) Scenes.PlaceEnemy(scene, Assets.FastEnemy, "Fast Zombie " + x, x, SightOrientation.Right);
            var barrel = Scenes.Breakable(scene, "Barrel", 27.5f, 1.2f);
            barrel.Health = 5f;
            Assets.AddExplodable(barrel.gameObject);
            foreach (var x in new[] { 28.3f, 28.7f, 29.1f, 29.5f }) Scenes.PlaceEnemy(scene, Assets.FastEnemy, "Fast Zombie " + x, x, SightOrientation.Right);
        }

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
