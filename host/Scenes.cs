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
        }

        /// <summary>2, a road: the train travels (its speed drives the background); near the end
        /// of the road the arrival lever shows and loads the next scene. A signal at half way
        /// blows the horn (a layer notifier enabling sequence 1).</summary>
        public static void Road()
        {
            var scene = GameScene.Build(SceneType.Road, 20f, 2f, 1200f);
            scene.Sequence(0, new ShowSceneInfoPanel());
            scene.Sequence(1, new PlaySound { SoundToPlay = AudioClip.Create("Train Horn", 2f) });
            Train.Build(scene.Static, 0f, 20f);
            Train.StopHandle(scene.Static, 16f);
            var trees = Make.Go("Trees", scene.Background.transform.GetChild(0), typeof(SpriteRenderer), typeof(BItem));
            trees.GetComponent<SpriteRenderer>().sprite = Sprite.Placeholder("Trees", 400, 300);
            trees.GetComponent<BItem>().RepeatTo = 100f;
            var signals = Make.Go("Signals", scene.Background.transform);
            signals.AddComponent<BLayer>();
            signals.AddComponent<InteractiveTrigger>().Listeners = new[] { scene.Scene.gameObject };
            var notifier = signals.AddComponent<BLayerNotifier>();
            notifier.Key = 1;
            notifier.Percent = 50f;
        }

        /// <summary>3, a station: the passengers' results when the train arrives, a shop, and
        /// the train door on.</summary>
        public static void Station()
        {
            var scene = GameScene.Build(SceneType.CivilStation, 30f, 3f);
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
            Popups(scene);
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

        /// <summary>A bird on the ground: it pecks and eats while idle; a sound near it (a shot)
        /// sets Disturbed, and the take-off clip's Fly event sends it up.</summary>
        private static void Bird(Transform parent, float x)
        {
            var go = Make.Go("Bird", parent, typeof(UniqueName), typeof(SoundListener));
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

        private static void ThemeZone(GameScene scene, string name, float x, AmbientThemeType theme)
        {
            var zone = Make.Go(name, scene.Static);
            zone.transform.position = new Vector3(x, 0f, 0f);
            Make.Box(zone, 1f, 4f, true);
            zone.AddComponent<AmbientThemeTransmtter>().ThemeType = theme;
        }
    }
}
