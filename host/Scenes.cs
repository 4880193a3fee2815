using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game scenes of the build list: the common part (GameScene) and each scene's own
    /// objects and logic sequences (sequence 0 runs when the scene starts without a checkpoint).
    /// </summary>
    public static class Scenes
    {
        /// <summary>52, a new game's first scene: the hero's home, a dream (hostile, with the
        /// intro pistol); the abyss at its end kills, and death here wakes into scene 1.</summary>
        public static void Home()
        {
            var scene = GameScene.Build(SceneType.Hostile, 30f, 3f);
            scene.Sequence(0, new SetHomeClothes { ClothesOn = true }, new ShowSceneInfoPanel());
            var abyss = Make.Go("Abyss", scene.Static);
            abyss.transform.position = new Vector3(27f, 0f, 0f);
            Make.Box(abyss, 2f, 4f, true);
            abyss.AddComponent<EventTrigger>().Type = EventTriggerType.Dead;
            TutorialPanel();
        }

        /// <summary>The tutorial's pages over the home (a screen canvas drawn above the fader):
        /// Next and Previous turn them; Next on the last closes it.</summary>
        private static void TutorialPanel()
        {
            var go = Make.Panel("Tutorial", null, typeof(Canvas), typeof(GraphicRaycaster), typeof(CanvasGroup), typeof(Tutorial)).gameObject;
            go.GetComponent<Canvas>().sortingOrder = 1001;
            var tutorial = go.GetComponent<Tutorial>();
            string[] pages = { "Walk with A and D.", "Press E to use what is near you.", "Aim with the mouse and click to shoot." };
            tutorial.Tutorials = new CanvasGroup[pages.Length];
            for (var i = 0; i < pages.Length; i++)
            {
                tutorial.Tutorials[i] = Make.Panel("Page " + (i + 1), go.transform);
                Make.Text("Text", tutorial.Tutorials[i].transform, pages[i]);
            }
            tutorial.NextButton = Make.Button("Next", go.transform, "Next", tutorial, "SwitchPage", true);
            tutorial.PrevButton = Make.Button("Previous", go.transform, "Previous", tutorial, "SwitchPage", false);
        }

        /// <summary>1, the first level: the home station where the alarm clock rings (the
        /// intro's); the train door leads on.</summary>
        public static void First()
        {
            var scene = GameScene.Build(SceneType.CivilStation, 30f, 3f);
            scene.Sequence(0, new SetHomeClothes { ClothesOn = true }, new ShowSceneInfoPanel());
            scene.Sequence(1, new SetHomeClothes { ClothesOn = false }, new LoadLevel { SceneToLoad = SceneToLoad.Next });
            scene.Sequence(2, new StopAlarmClock());
            scene.Door("Alarm Clock", 5f, 2);
            scene.Door("Train Door", 25f, 1);
            ServiceCorner(scene);
            Train.Outside(scene.Static, 16f);
        }

        /// <summary>Scene 1's service corner (x 8..21): the timetable note gives the code
        /// (CodeSource) that the keypad takes to open the service door (key 10: its "Open" state,
        /// whose end disables its trigger, so that its DestroyTrigerListener takes the sign down;
        /// the scene's sequence 10 plays its sound). The lights switch needs power until a
        /// battery from the box beside it is put into the fuse box.</summary>
        private static void ServiceCorner(GameScene scene)
        {
            GameObject Prop(string name, float x)
            {
                var go = Make.Go(name, scene.Static);
                go.transform.position = new Vector3(x, 0f, 0f);
                Make.Renderer(go, name, "Middleground");
                return go;
            }

            var timetable = Prop("Timetable", 8f);
            var code = timetable.AddComponent<CodeSource>();
            timetable.AddComponent<Note>().Set("_usedTerm", "Notes/Timetable").NoteObject = Assets.Interface.Notes[0];

            var door = Prop("Service Door", 13f);
            var states = Make.Controller("Service Door", "Closed");
            states.AddState("Open", 0.5f, false, null, new AnimationEvent(0.4f, "Disable"));
            Make.Animator(door, states);
            door.AddComponent<InteractiveAnimation>().Cases = new[]
            {
                new InteractiveAnimation.InteractiveAnimationCase { ListenKey = 10, Animation = "Open", Interruptable = true }
            };
            var sign = Make.Go("Keep Out Sign", door.transform);
            sign.transform.localPosition = new Vector3(0f, 1f, 0f);
            door.AddComponent<DestroyTrigerListener>().ComponentToDestroy = Make.Renderer(sign, "Keep Out Sign", "Middleground");
            scene.Keypad("Service Door Keypad", 11f, code, null, door);
            scene.Sequence(10, new PlaySound { SoundToPlay = AudioClip.Create("Service Door", 1f) });

            var spawner = Prop("Battery Box", 16f).AddComponent<PickableItemsSpawner>();
            spawner.ContainedItem = Assets.Item(ItemType.Baterry);
            spawner.Infinite = true;
            var fuseBox = Prop("Fuse Box", 18.5f);
            var popup = Make.Panel("Fuse Box Popup", fuseBox.transform, typeof(Canvas)).gameObject;
            Make.Image("Battery Needed", popup.transform).sprite = Make.Sprite("Battery Needed");
            popup.SetActive(false);
            var power = fuseBox.AddComponent<BatteryPanel>().Set("_popup", popup).Set("_filled", Make.Sprite("Fuse Box Filled"));
            Prop("Lights Switch", 21f).AddComponent<BatteryDependentPanel>().Set("_panel", power).Set("_usePopup", true)
                .Set("_popupTerm", "Main/NeedsPower").Set("_playOnFilled", Sound.Wrap(AudioClip.Create("Lights On", 1f)));
        }

        /// <summary>2, a road: the train travels (its speed drives the background); near the end
        /// of the road the arrival lever shows and loads the next scene. A signal at half way
        /// blows the horn (a layer notifier enabling sequence 1). On the far layer trees run to
        /// 10 % of the road and houses follow them.</summary>
        public static void Road()
        {
            Road(false);
        }

        /// <summary>A road as 2; the demo's last road (15) and the roads beyond it (16, 17: the
        /// Type3 and Type4 trains) have no lever: near its end the demo ends (DemoEnd).</summary>
        public static void Road(bool demoEnd)
        {
            var scene = GameScene.Build(SceneType.Road, 20f, 2f, 1200f);
            scene.Sequence(0, new ShowSceneInfoPanel());
            scene.Sequence(1, new PlaySound { SoundToPlay = AudioClip.Create("Train Horn", 2f) });
            var train = Train.Build(scene.Static, 0f, 20f);
            if (demoEnd) Make.Add<DemoEnd>("Demo End", scene.Static);
            else RoadEnd(scene, train.gameObject);
            if (demoEnd) KillPassengers(scene, train.transform);
            Scenery(scene);
            var trees = Make.Go("Trees", scene.Background.transform.GetChild(0), typeof(SpriteRenderer), typeof(BItem));
            trees.GetComponent<SpriteRenderer>().sprite = Sprite.Placeholder("Trees", 400, 300);
            trees.GetComponent<BItem>().RepeatTo = 10f;
            var houses = Make.Go("Houses", trees.transform.parent, typeof(SpriteRenderer), typeof(BItem));
            houses.GetComponent<SpriteRenderer>().sprite = Sprite.Placeholder("Houses", 400, 300);
            houses.GetComponent<BItem>().RepeatTo = 100f;
            trees.GetComponent<BItem>().FollowedBy = houses;
            var signals = Make.Go("Signals", scene.Background.transform);
            signals.AddComponent<BLayer>();
            signals.AddComponent<InteractiveTrigger>().Listeners = new[] { scene.Scene.gameObject };
            var notifier = signals.AddComponent<BLayerNotifier>();
            notifier.Key = 1;
            notifier.Percent = 50f;
            // A conductor in the train whose dialog comes at 30 % of the road.
            scene.Talker("Conductor", 3.5f);
        }

        /// <summary>The road's end: the arrival lever, and a signal at 97 % (after the lever
        /// shows) that breaks the train down if it still runs.</summary>
        private static void RoadEnd(GameScene scene, GameObject train)
        {
            Train.StopHandle(scene.Static, 16f);
            var signals = Make.Go("Breakdown Signals", scene.Background.transform);
            signals.AddComponent<BLayer>();
            signals.AddComponent<InteractiveTrigger>().Listeners = new[] { train };
            var notifier = signals.AddComponent<BLayerNotifier>();
            notifier.Key = Train.BreakdownKey;
            notifier.Percent = 97f;
        }

        /// <summary>The demo's last road: at half way a signal (key 3) kills the chosen passengers
        /// (KillPassangers): they leave the train and the roster, and what is left of them
        /// shows.</summary>
        private static void KillPassengers(GameScene scene, Transform train)
        {
            var chosen = System.Array.FindAll(train.GetComponentsInChildren<Passangers.PassangerController>(), p => p.name != "Doctor");
            var killer = Make.Go("Kill Passangers", train);
            var guro = Make.Go("Guro", killer.transform);
            guro.transform.position = new Vector3(13f, 0f, 0f);
            Make.Renderer(guro, "Guro", "Middleground");
            killer.AddComponent<KillPassangers>().Set("_byKey", 3).Set("_passangers", chosen).Set("_guro", guro);
            var signals = Make.Go("Kill Signals", scene.Background.transform);
            signals.AddComponent<BLayer>();
            signals.AddComponent<InteractiveTrigger>().Listeners = new[] { killer };
            var notifier = signals.AddComponent<BLayerNotifier>();
            notifier.Key = 3;
            notifier.Percent = 50f;
        }

        /// <summary>Scenery that changes with the road's progress: the far layer sinks
        /// (BLayerOffset) and a mist layer clears (BLayerTransparency).</summary>
        private static void Scenery(GameScene scene)
        {
            var offset = scene.Background.transform.GetChild(0).gameObject.AddComponent<BLayerOffset>();
            offset.PercentFrom = 20f;
            offset.PercentTo = 40f;
            offset.OffsetY = -1f;
            var mist = Make.Go("Mist Layer", scene.Background.transform, typeof(BLayer));
            Make.Renderer(Make.Go("Mist", mist.transform), "Mist", "Foreground");
            var fade = mist.AddComponent<BLayerTransparency>();
            fade.PercentFrom = 5f;
            fade.PercentTo = 15f;
            fade.Curve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
        }

        /// <summary>3, a station: the passengers' results when the train arrives, a shop, and
        /// the train door on; the platform goes on past the door (the briefing).</summary>
        public static void Station()
        {
            var scene = GameScene.Build(SceneType.CivilStation, 45f, 3f);
            scene.Sequence(0, new ShowPassangersResult(), new ShowSceneInfoPanel());
            scene.Sequence(1, new LoadLevel { SceneToLoad = SceneToLoad.Next });
            var shop = Make.Go("Shop", scene.Static);
            shop.transform.position = new Vector3(10f, 0f, 0f);
            Make.Renderer(shop, "Shop Counter", "Middleground");
            var entries = shop.AddComponent<Shop>();
            entries.ShopName = "Main/Station";
            entries.Items = new[]
            {
                new ShopEntry { Type = ItemType.MedKit, Amount = 3, Cost = 20 },
                new ShopEntry { Type = ItemType.Food, Amount = 3, Cost = 10 },
                new ShopEntry { Type = ItemType.ShotgunAmmo, Amount = 6, Cost = 15 },
                new ShopEntry { Type = ItemType.PistolAmmo, Amount = 12, Cost = 5 }
            };
            scene.Door("Train Door", 25f, 1);
            Train.Outside(scene.Static, 16f);
            StationPeople(scene);
        }

        /// <summary>Scene 3's people: a guard to talk to (x 6); past the train door a zone (x 29)
        /// starts the briefing (Boss, then Aide), which ends in a cutscene (sequence 2): in the
        /// dark the hero is hidden and a porter comes in; the camera holds on him while he walks
        /// and acts and the boss leaves; then the hero stands at the mark, walks on, and has input
        /// back.</summary>
        private static void StationPeople(GameScene scene)
        {
            var guard = scene.Talker("Guard", 6f).gameObject;
            Make.Animator(guard, Make.Controller("Guard", "Idle"));
            guard.AddComponent<DelayedAnimation>().Delay = 1f;
            var briefing = scene.Conversation("Briefing", 2, ("Boss", 33f), ("Aide", 34.5f));
            scene.Zone("Briefing Zone", 29f, briefing.gameObject);
            var offstage = Make.Go("Offstage", scene.Static);
            offstage.SetActive(false);
            var porter = scene.Npc("Porter", 37f, offstage.transform, new[] { 35.5f, 39f }, 2,
                new NPCMove { WaypointIndex = 0 }, new NPCAction { Action = 1 }, new NPCMove { WaypointIndex = 1 }).gameObject;
            var mark = Make.Go("Briefing Mark", scene.Static);
            mark.transform.position = new Vector3(30f, 0f, 0f);
            var exit = Make.Go("Briefing Exit", scene.Static);
            exit.transform.position = new Vector3(37f, 0f, 0f);
            var boss = briefing.transform.Find("Boss").gameObject;
            var aide = briefing.transform.Find("Aide").gameObject;
            scene.Sequence(2, new ChangePlayerInputState { Enabled = false },
                new ScreenFade { FadeIn = true, FastFade = true, WaitTillFinished = true },
                new SetPlayerActive { Active = false },
                new SetParent { Child = porter.transform, Parent = scene.Static },
                new SetCameraFollowBy { FollowBy = porter, Instant = true },
                new ScreenFade { FadeIn = false, FastFade = true, WaitTillFinished = true },
                new TweenTo { ToTween = boss, TweenToPosition = exit, TimeToDistance = 2.5f, WaitTillFinished = true },
                new TweenToOffset { ToTween = aide, OffsetX = 1.5f, TimeToTween = 0.5f, WaitTillFinished = true },
                new PlayAnimation { GOWithAnimator = porter, AnimationName = "Action2" },
                new SetPosition { TranslatePlayer = true, TranslateToPosition = mark },
                new SetPlayerActive { Active = true },
                new SetCameraFollowBy { FollowByPlayer = true },
                new MoveCreatureTo { MovePlayer = true, MoveTo = mark, OffsetX = 1.5f, KeepInputDisabled = true, WaitTillFinished = true },
                new SetPlayerLookDirection { LookAtRight = false },
                new ChangePlayerInputState { Enabled = true });
        }

        /// <summary>4, a hostile level: a zombie, a container of items, a bird before the
        /// checkpoint zone, the depot building with its ambient theme zones.</summary>
        public static void Hostile()
        {
            var scene = GameScene.Build(SceneType.Hostile, 60f, 3f);
            scene.Sequence(0, new ShowSceneInfoPanel());
            var zombie = Object.Instantiate(Assets.Enemy, scene.Enemies);
            zombie.name = "Zombie 1";
            zombie.transform.position = new Vector3(30f, 0f, 0f);
            zombie.GetComponent<global::Enemy>().SightOrientation = SightOrientation.Left;
            Enemies(scene);
            var box = Make.Go("Locker", scene.Dynamic, typeof(UniqueName));
            box.transform.position = new Vector3(8f, 0f, 0f);
            Make.Renderer(box, "Locker", "Middleground");
            box.AddComponent<Container>().Items = new[]
            {
                new ItemEntry { Name = "Shotgun", Amount = 1 },
                new ItemEntry { Name = "ShotgunAmmo", Amount = 4 },
                new ItemEntry { Name = "MedKit", Amount = 1, Condition = ContainerItemDropCondition.IfNeeded },
                new ItemEntry { Name = "Coins", Amount = 3 }
            };
            box.AddComponent<PauseInput>();
            box.AddComponent<InteractiveSoundCaster>().SoundToPlay = Sound.Wrap(AudioClip.Create("Locker Open", 1f));
            Bird(scene.Dynamic, 10.5f);
            var checkpoint = Make.Go("Checkpoint", scene.Dynamic, typeof(UniqueName));
            checkpoint.tag = "EventTrigger";
            checkpoint.transform.position = new Vector3(12f, 0f, 0f);
            Make.Box(checkpoint, 1f, 4f, true);
            checkpoint.AddComponent<EventTrigger>().Type = EventTriggerType.Savegame;

            // The depot building (x 16..24): a theme zone inside its door switches the ambience
            // to the indoor loop, one outside it back to the outdoor loop.
            var depot = Make.Go("Depot Building", scene.Static);
            depot.transform.position = new Vector3(20f, 0f, 0f);
            Make.Renderer(depot, "Depot Building", "Background");
            ThemeZone(scene, "Depot Outside", 15f, AmbientThemeType.Outdoor);
            ThemeZone(scene, "Depot Inside", 17f, AmbientThemeType.Indoor);
            DepotFore(scene, DepotDoor(scene));
            Popups(scene);
            Passages(scene, depot);
            Yard(scene);
            CoughZone(scene);
            Assets.WaitingPassenger("Teacher", scene.Dynamic, 27f);
            Breakables(scene);
        }

        /// <summary>Behind the start (x 0.2..1.0): the air makes the hero cough, once.</summary>
        private static void CoughZone(GameScene scene)
        {
            var zone = scene.Zone("Cough Zone", 0.6f).gameObject;
            zone.transform.SetParent(scene.Dynamic);
            zone.AddComponent<UniqueName>();
            zone.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 4f);
            zone.AddComponent<PlayerCoughTrigger>().Set("_animationName", "Cough");
        }

        /// <summary>The way to the yard: a key box (x 18.5) holding key A, the yard gate (x 20.5)
        /// that needs the key and takes it (its sequence 20 plays the gate's sound) and a bottle
        /// to throw (x 22.5).</summary>
        private static void Yard(GameScene scene)
        {
            var box = Make.Go("Key Box", scene.Dynamic, typeof(UniqueName));
            box.transform.position = new Vector3(18.5f, 0f, 0f);
            Make.Renderer(box, "Key Box", "Middleground");
            box.AddComponent<Container>().Items = new[] { new ItemEntry { Name = "KeyA", Amount = 1 } };
            var gate = scene.Door("Yard Gate", 20.5f, 20).gameObject;
            gate.transform.SetParent(scene.Dynamic);
            gate.AddComponent<UniqueName>();
            var required = gate.AddComponent<RequiredItem>();
            required.ItemType = ItemType.KeyA;
            required.RemoveOnUse = true;
            scene.Sequence(20, new PlaySound { SoundToPlay = AudioClip.Create("Gate Open", 1f) });
            var bottle = Object.Instantiate(Assets.Throwable(ItemType.BottleOfBeer), scene.Dynamic);
            bottle.name = "Bottle";
            bottle.transform.position = new Vector3(22.5f, 0f, 0f);
        }

        /// <summary>Scene 4's enemies past the depot (x 42..58): a spawner (x 42.5) that lets two
        /// zombies out behind the hero when he walks into its zone (x 45); a restrictor zone
        /// (x 46) that zombies chasing him rightwards stop at; an explosive zombie (x 56) turned
        /// away and a fast zombie (x 58) facing the way he comes.</summary>
        private static void Enemies(GameScene scene)
        {
            var spawner = Make.Go("Enemy Spawner", scene.Static, typeof(InteractiveTrigger));
            spawner.transform.position = new Vector3(42.5f, 0f, 0f);
            spawner.GetComponent<InteractiveTrigger>().Listeners = new[] { spawner };
            var point = Make.Go("Spawn Point", spawner.transform);
            point.transform.localPosition = new Vector3(-0.5f, 0f, 0f);
            spawner.AddComponent<EnemySpawner>().Set("_slowZombie", 2).Set("_spawnPoint", point.transform)
                .Set("_enemyMoveDirection", BController.Direction.Right);
            scene.Zone("Spawner Zone", 45f, spawner);

            var restrictor = Make.Go("Enemy Restrictor", scene.Static);
            restrictor.tag = "EventTrigger";
            restrictor.transform.position = new Vector3(46f, 0f, 0f);
            Make.Box(restrictor, 1f, 4f, true);
            restrictor.AddComponent<EventTrigger>().Type = EventTriggerType.EnemySoftRestrictor;

            PlaceEnemy(scene, Assets.ExplosiveEnemy, "Explosive Zombie", 56f, SightOrientation.Right);
            PlaceEnemy(scene, Assets.FastEnemy, "Fast Zombie", 58f, SightOrientation.Left);
        }

        internal static void PlaceEnemy(GameScene scene, GameObject prefab, string name, float x, SightOrientation orientation)
        {
            var enemy = Object.Instantiate(prefab, scene.Enemies);
            enemy.name = name;
            enemy.transform.position = new Vector3(x, 0f, 0f);
            enemy.GetComponent<global::Enemy>().SightOrientation = orientation;
        }

        /// <summary>The depot's door (x 14): the hero uses it (E) repeatedly; its listeners hear
        /// key 0, and it takes him inside (x 25) behind a fade.</summary>
        private static GameObject DepotDoor(GameScene scene)
        {
            var door = Make.Go("Depot Door", scene.Static, typeof(InteractiveTrigger));
            door.transform.position = new Vector3(14f, 0f, 0f);
            Make.Renderer(door, "Depot Door", "Middleground");
            door.AddComponent<Interactive>().ReadyByDefault = true;
            var inside = Make.Go("Depot Inside Point", scene.Static).transform;
            inside.position = new Vector3(25f, 0f, 0f);
            door.AddComponent<InteractiveTeleport>().Destination = inside;
            return door;
        }

        /// <summary>Scene 4's ways: a central ladder (x 6.5) to a loft, a side ladder (x 33) at
        /// the edge of its loft; inside the depot (the zone where the door lands, x 25, sequence
        /// 16) the camera holds on the building, the hero goes behind it (MiddleMinus) and passes
        /// obstacles; out of it (x 26, sequence 17) the three are undone.</summary>
        private static void Passages(GameScene scene, GameObject depot)
        {
            scene.Ladder("Ladder", 6.5f, 3.1f, LadderOrientation.Central, 5.5f, 7.5f);
            scene.Ladder("Side Ladder", 33f, 3.1f, LadderOrientation.PlayerAtLeft, 33f, 35.5f);
            scene.Sequence(16, new SetCameraFollowBy { FollowBy = depot },
                new ChangeSortingLayer { SortingLayer = PlayerSortingLayer.MiddleMinus }, new PlayerObstacleIgnore { On = true });
            scene.Sequence(17, new SetCameraFollowBy { FollowByPlayer = true },
                new ChangeSortingLayer { SortingLayer = PlayerSortingLayer.Default }, new PlayerObstacleIgnore { On = false });
            scene.Zone("Depot In Zone", 25f, scene.Scene.gameObject).NotificationKey = 16;
            scene.Zone("Depot Out Zone", 26f, scene.Scene.gameObject).NotificationKey = 17;
        }

        /// <summary>The cover over the depot building: it clears once the hero goes through the
        /// door.</summary>
        private static void DepotFore(GameScene scene, GameObject door)
        {
            var fore = Make.Go("Depot Fore", scene.Static);
            fore.transform.position = new Vector3(20f, 0f, 0f);
            Make.Renderer(fore, "Depot Fore", "Foreground");
            fore.AddComponent<ForeController>();
            door.GetComponent<InteractiveTrigger>().AddListener(fore);
        }

        /// <summary>The depot's popups: a notice board (E opens the notice, its button closes
        /// it), a poster (E shows the picture, walking closes it) and a hint shown once on
        /// walking into the zone before the locker.</summary>
        private static void Popups(GameScene scene)
        {
            var board = Make.Go("Notice Board", scene.Static);
            board.transform.position = new Vector3(4f, 0f, 0f);
            Make.Renderer(board, "Notice Board", "Middleground");
            var open = board.AddComponent<PopupTextController>().Set("_fillWithTerm", true).Set("_termToUse", "Main/Open");
            open.ShowType = PopupTextController.PopupShowType.OnPlayerNear;
            var notice = Make.Panel("Notice", board.transform, typeof(Canvas));
            Make.Text("Notice Text", notice.transform, "Depot closed. Trains leave from the yard.");
            var popup = board.AddComponent<UIPopup>().Set("_popupPanel", notice.gameObject);
            popup.CloseButton = Make.Button("Close Notice", notice.transform, "Close");

            var poster = Make.Go("Poster", scene.Static);
            poster.transform.position = new Vector3(1f, 0f, 0f);
            Make.Renderer(poster, "Poster", "Middleground");
            var image = Make.Panel("Poster Image", poster.transform, typeof(Canvas), typeof(Image));
            poster.AddComponent<PopupImage>().Set("_popup", image.gameObject);

            var hint = Make.Go("Locker Hint", scene.Dynamic, typeof(UniqueName), typeof(Localize));
            hint.transform.position = new Vector3(7.2f, 0f, 0f);
            Make.Box(hint, 0.4f, 4f, true);
            hint.AddComponent<EventTrigger>().Type = EventTriggerType.Notificator;
            hint.GetComponent<Localize>().Term = "Hint/A04/Locker";
            hint.AddComponent<TextPopupTriggerListener>();
        }

        /// <summary>A bird on the ground (on the layer shots hit and characters pass): it pecks
        /// and eats while idle; a sound near it (a shot) sets Disturbed, and the take-off clip's
        /// Fly event sends it up; a shot that hits it kills it.</summary>
        private static void Bird(Transform parent, float x)
        {
            var go = Make.Go("Bird", parent, typeof(UniqueName), typeof(SoundListener));
            go.layer = LayerMask.NameToLayer("BulletCollision");
            go.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(go, "Bird", "Middleground");
            Make.Box(go, 0.4f, 0.4f, true);
            var controller = Make.Controller("Bird", "Idle");
            controller.AddState("Peck", 1f, false, "Idle");
            controller.AddState("Eat", 1f, false, "Idle");
            controller.AddState("Fly", 0.5f, false, "Flying", new AnimationEvent(0.1f, "Fly"));
            controller.AddState("Flying", 0.5f, true);
            controller.AddState("Dead", 1f);
            controller.AddTransition("Idle", "Fly", "Disturbed");
            controller.AddTransition("Peck", "Fly", "Disturbed");
            controller.AddTransition("Eat", "Fly", "Disturbed");
            controller.AddTransition(null, "Dead", "IsDead");
            Make.Animator(go, controller);
            var bird = go.AddComponent<global::Bird>();
            bird.FlySpeed = 3f;
        }

        /// <summary>Scene 4's breakables and creatures, lit by the lighting system: a crate (x 5)
        /// that only kicks break, its pieces scattering; a rat (28) that runs from the hero; a
        /// barrel (36) that a shot sets burning until it blows, popping the lamp over it (38); a
        /// jammed gate (40, a Blocker) that rattles when tried.</summary>
        private static void Breakables(GameScene scene)
        {
            scene.Scene.Set("_enableLightingSystem", true);
            var crate = Breakable(scene, "Crate", 5f, 0.8f);
            crate.OnlyMleeEffected = true;
            crate.Partickles = new SpriteRenderer[3];
            for (var i = 0; i < crate.Partickles.Length; i++)
            {
                var piece = Make.Go("Crate Piece", crate.transform);
                piece.transform.localPosition = new Vector3(0.25f * (i - 1), 0.2f * (i - 1), 0f);
                crate.Partickles[i] = Make.Renderer(piece, "Crate Piece", "Middleground");
                Make.Box(piece, 0.3f, 0.2f);
            }
            Assets.AddExplodable(Breakable(scene, "Barrel", 36f, 1.2f).gameObject);

            var lamp = Make.Go("Lamp", scene.Static);
            lamp.layer = LayerMask.NameToLayer("BulletCollision");
            lamp.transform.position = new Vector3(38f, 1.5f, 0f);
            Make.Renderer(lamp, "Lamp On", "Middleground");
            Make.Box(lamp, 0.4f, 0.4f);
            Make.Animator(lamp, Make.Controller("Lamp", "Idle", "Play"));
            var light = lamp.AddComponent<Lamp>().Set("_pop", Sound.Wrap(AudioClip.Create("Lamp Pop", 1.5f)));
            light.LampOn = Make.Sprite("Lamp On");
            light.LampOff = Make.Sprite("Lamp Off");

            var rat = Make.Go("Rat", scene.Dynamic, typeof(UniqueName));
            rat.layer = LayerMask.NameToLayer("CharsCollision");
            rat.transform.position = new Vector3(28f, -0.8f, 0f);
            Make.Renderer(rat, "Rat", "Middleground");
            Make.Box(rat, 0.4f, 0.2f, true);
            var states = Make.Controller("Rat", "Idle", "Stand", "Dead");
            states.AddState("Run", 0.5f, true);
            Make.Animator(rat, states);
            var escape = rat.AddComponent<Rat>();
            escape.PointToRun = new Vector3(31.5f, -0.8f, 0f);
            escape.LeftPointToEscape = new Vector3(25.5f, -0.8f, 0f);
            escape.RightPointToEscape = new Vector3(34.5f, -0.8f, 0f);

            var gate = Make.Go("Blocker", scene.Static, typeof(InteractiveTrigger));
            gate.transform.position = new Vector3(40f, 0f, 0f);
            Make.Renderer(gate, "Blocker", "Middleground");
            gate.AddComponent<Interactive>().ReadyByDefault = true;
            var rattle = Make.Controller("Blocker", "Idle");
            rattle.AddState("Stuck", 0.5f, false, "Idle", new AnimationEvent(0.1f, "PlaySound"));
            Make.Animator(gate, rattle);
            gate.AddComponent<InteractiveAnimation>().Cases = new[]
            {
                new InteractiveAnimation.InteractiveAnimationCase { ListenKey = 0, Animation = "Stuck", Interruptable = true }
            };
            gate.AddComponent<Blocker>().Set("_stackSound", Sound.Wrap(AudioClip.Create("Gate Rattle", 0.5f)));
        }

        /// <summary>A breakable standing on the ground (DestroyableObstackle, on the layer shots
        /// hit and characters pass).</summary>
        internal static DestroyableObstackle Breakable(GameScene scene, string name, float x, float height)
        {
            var go = Make.Go(name, scene.Dynamic, typeof(UniqueName));
            go.layer = LayerMask.NameToLayer("BulletCollision");
            go.transform.position = new Vector3(x, height / 2f - 0.9f, 0f);
            Make.Renderer(go, name, "Middleground");
            Make.Box(go, 0.8f, height);
            var breakable = go.AddComponent<DestroyableObstackle>();
            breakable.DestroySound = Sound.Wrap(AudioClip.Create(name + " Break", 0.5f));
            return breakable;
        }

        private static void ThemeZone(GameScene scene, string name, float x, AmbientThemeType theme)
        {
            var zone = Make.Go(name, scene.Static);
            zone.transform.position = new Vector3(x, 0f, 0f);
            Make.Box(zone, 1f, 4f, true);
            zone.AddComponent<AmbientThemeTransmtter>().ThemeType = theme;
        }
    }
}
