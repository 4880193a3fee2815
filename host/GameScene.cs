using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The part every game scene holds, as the scene files would: the GameManager object with its
    /// managers and the interface as children (only the first one survives loads; a later scene's
    /// copy destroys itself), the Scene with its holders and logic sequences, the hero's start
    /// point, the Player, the camera and the background with one layer. The per-scene builders
    /// add their own objects to the holders.
    /// </summary>
    public sealed partial class GameScene
    {
        public Scene Scene;
        public global::Player Player;
        public BController Background;
        public Transform Enemies;
        public Transform Dynamic;
        public Transform Static;

        /// <summary>Builds the common part; the level spans 0..<paramref name="width"/> (the
        /// camera's borders) and the hero starts at <paramref name="start"/>.</summary>
        public static GameScene Build(SceneType type, float width, float start, float roadLength = 1000f)
        {
            var scene = new GameScene();
            GameManagerObject();

            var sceneGo = Make.Go("Scene");
            scene.Scene = sceneGo.AddComponent<Scene>().Set("_type", type);
            scene.Enemies = Make.Go("Enemies", sceneGo.transform).transform;
            scene.Dynamic = Make.Go("Dynamic Contents", sceneGo.transform).transform;
            scene.Static = Make.Go("Static Contents", sceneGo.transform).transform;
            scene.Scene.EnemiesHolder = scene.Enemies;
            scene.Scene.DynamicContentsHolder = scene.Dynamic;
            scene.Scene.StaticContentsHolder = scene.Static;

            Make.Go("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));
            var startPoint = Make.Go("Hero Start Point").transform;
            startPoint.position = new Vector3(start, 0f, 0f);
            scene.Player = PlayerObject(startPoint.position);

            var camera = Make.Go("Main Camera", null, typeof(Camera), typeof(AudioListener));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(start, 0f, -10f);
            camera.AddComponent<CameraManager>().Anchor = startPoint;
            camera.AddComponent<ResolutionHandler>();

            var background = Make.Go("Background");
            scene.Background = background.AddComponent<BController>()
                .Set("_levelLength", roadLength).Set("_leftLevelBorder", 0f).Set("_rightLevelBorder", width);
            Make.Go("Far Layer", background.transform).AddComponent<BLayer>().SpeedRaito = 0.5f;
            scene.Ground(width, type == SceneType.Road ? FloorType.Indoor : FloorType.Outdoor);
            return scene;
        }

        /// <summary>The ground along the level (its top is the ground line y -0.9, where the
        /// creatures' feet are; on a road the train's floor) and a wall at each end.</summary>
        private void Ground(float width, FloorType type)
        {
            Floor("Ground", width / 2f, -1.4f, width + 2f, 1f).FloorType = type;
            Floor("Left Wall", -0.5f, 3f, 1f, 10f).FloorType = FloorType.Wall;
            Floor("Right Wall", width + 0.5f, 3f, 1f, 10f).FloorType = FloorType.Wall;
        }

        private global::Floor Floor(string name, float x, float y, float width, float height)
        {
            var go = Make.Go(name, Static);
            go.transform.position = new Vector3(x, y, 0f);
            Make.Box(go, width, height);
            return go.AddComponent<global::Floor>();
        }

        /// <summary>A logic sequence of the scene (Scene.EnableLogicSequence(group)): a tree
        /// that runs its tasks in order when the scene enables it.</summary>
        public void Sequence(int group, params Task[] tasks)
        {
            var tree = Scene.gameObject.AddComponent<BehaviorTree>();
            tree.Group = group;
            tree.StartWhenEnabled = false;
            tree.RootTask = new Sequence { Children = tasks.ToList() };
        }

        /// <summary>An object the hero uses (E near it) to enable the scene's sequence
        /// <paramref name="group"/> once, such as a door.</summary>
        public Interactive Door(string name, float x, int group)
        {
            var door = Make.Go(name, Static);
            door.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(door, name, "Middleground");
            var interactive = door.AddComponent<Interactive>();
            interactive.ReadyByDefault = true;
            interactive.InteractOnce = true;
            interactive.EnableSceneSequence = true;
            interactive.DefaultNotificationKey = group;
            return interactive;
        }

        /// <summary>A code pad (PadTrigger, CodeConsumer): E opens its keypad (an inactive child
        /// canvas with four digit slots and the digit buttons); typing the code of
        /// <paramref name="code"/> sends key 10 to <paramref name="listeners"/> and the scene
        /// (its sequence 10). Without a fuse box its battery panel is an inactive part of it, so
        /// it needs no power.</summary>
        public PadTrigger Keypad(string name, float x, CodeSource code, BatteryPanel fuseBox, params GameObject[] listeners)
        {
            var go = Make.Go(name, Static);
            go.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(go, name, "Middleground");
            if (fuseBox == null)
            {
                var unused = Make.Go("Battery Panel", go.transform);
                unused.SetActive(false);
                fuseBox = unused.AddComponent<BatteryPanel>();
            }
            var keypad = Make.Panel("Keypad", go.transform, typeof(Canvas)).gameObject;
            keypad.SetActive(false);
            var controller = keypad.AddComponent<PadController>();
            var slots = new Text[4];
            for (var i = 0; i < slots.Length; i++) slots[i] = Make.Text("Digit " + (i + 1), keypad.transform);
            var keys = new Button[9];
            for (var i = 0; i < keys.Length; i++) keys[i] = Make.Button("Key " + (i + 1), keypad.transform, (i + 1).ToString(), controller, "NumPressed", i + 1);
            controller.Set("_firstSelected", keys[0]).Set("_numTexts", slots).Set("_initColor", Color.white)
                .Set("_blinkColor", Color.red).Set("_okColor", Color.green);
            go.AddComponent<CodeConsumer>().CodeProvider = code;
            go.AddComponent<InteractiveTrigger>().Listeners = listeners;
            var pad = go.AddComponent<PadTrigger>().Set("_batteryPanel", fuseBox);
            pad.Pinpad = controller;
            return pad;
        }

        private static void GameManagerObject()
        {
            var root = Make.Go("GameManager");
            var manager = root.AddComponent<GameManager>();
            manager.Settings = Assets.Settings;
            manager.PassangersSettings = Assets.Passangers;
            // A new game's items (SavegameManager.LoadDefaultState → ItemsManager.LoadIntroItems);
            // a listener, so that it is no interactive of its own.
            var intro = root.AddComponent<Container>();
            intro.Listener = true;
            intro.Items = new[]
            {
                new ItemEntry { Name = "Pistol", Amount = 1 },
                new ItemEntry { Name = "PistolAmmo", Amount = 16 }
            };

            Interface(root.transform);
            Make.Go("Input", root.transform).AddComponent<CustomInputManager>();
            Make.Go("Dialogs", root.transform).AddComponent<DialogManager>();
            var effects = Make.Go("Effects", root.transform).AddComponent<EffectsManager>();
            effects.SplashWall = Assets.Splash;
            effects.SplashEnemy = Assets.BloodSplash;
            var footsteps = Sound.Wrap(AudioClip.Create("Zombie Footstep", 0.3f)).Set("_type", "Footsteps/Zombie");
            Make.Go("Audio", root.transform).AddComponent<AudioManager>().Set("_library", new[] { footsteps });
            Make.Go("Savegame", root.transform).AddComponent<SavegameManager>();
            Make.Go("Scene Control", root.transform).AddComponent<SceneControlManager>();
            var items = Make.Go("Items", root.transform).AddComponent<ItemsManager>();
            items.ItemsInfoBase = Assets.ItemsBase;
            items.Set("_containerConditions", Assets.ContainerConditions);
            References(root.transform);
        }

        private static void References(Transform parent)
        {
            var references = Make.Go("References", parent).AddComponent<GlobalReferences>();
            references.Pistol = Assets.Weapons[ItemType.Pistol];
            references.Shotgun = Assets.Weapons[ItemType.Shotgun];
            references.Rifle = Assets.Weapons[ItemType.Rifle];
            references.DefaultIndoorTheme = Assets.Themes["Indoor"];
            references.DefaultOutdoorTheme = Assets.Themes["Outdoor"];
            references.DefaultRoadTheme = Assets.Themes["Road"];
            references.CraftItemColor = Color.yellow;
            references.MaterialWall = new PhysicsMaterial2D("Wall");
            references.LayerShootingMask = LayerMask.GetMask("Obstacle", "CharsCollision", "BulletCollision");
            references.LayerShootingObstacleMask = LayerMask.GetMask("Obstacle");
            references.LayerExplosionMask = LayerMask.GetMask("Obstacle", "CharsCollision", "Player", "BulletCollision");
            references.LayerEnemyHitMask = LayerMask.GetMask("Player", "Obstacle");
            references.LayerEnemyRaycast = LayerMask.GetMask("Player", "Obstacle", "CharsCollision");
            references.HitSwooshHeavy = Sound.Wrap(AudioClip.Create("Swoosh Heavy", 0.4f));
            references.ArmoredZombieHit = Sound.Wrap(AudioClip.Create("Armored Hit", 0.4f));
            references.WriteCodeSound = Sound.Wrap(AudioClip.Create("Write Code", 0.4f));
            references.LightingManager = Assets.Lighting;
            references.DefaultDiffuse = new Material { name = "Default Diffuse" };
            references.ShadowDiffuse = new Material { name = "Shadow Diffuse" };
            references.Set("_slowZombie", Assets.Enemy).Set("_fastZombie", Assets.FastEnemy).Set("_armoredZombie", Assets.Enemy);
        }

        /// <summary>The in-game interface: the main canvas with the status bar, the code patch
        /// and the screen effects; the fader, pause menu and panels come from the settings'
        /// prefabs.</summary>
        private static void Interface(Transform parent)
        {
            var go = Make.Go("Interface", parent);
            var main = Make.Ui("Main Interface", go.transform, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            StatusBar(main.transform);
            var code = Make.Panel("Code Patch", go.transform, typeof(Canvas));
            Make.Text("Code", code.transform);
            var effects = Make.Panel("Screen Effects", go.transform, typeof(Canvas), typeof(Image));
            effects.alpha = 0f;
            go.AddComponent<InterfaceManager>().Set("_mainInterface", main.GetComponent<Canvas>())
                .Set("_codePatch", code).Set("_screenEffects", effects).References = Assets.Interface;
        }

        private static void StatusBar(Transform parent)
        {
            var go = Make.Panel("Statusbar", parent).gameObject;
            var bar = go.AddComponent<Statusbar>();
            bar.Set("_medKits", Make.Text("Medkits", go.transform)).Set("_food", Make.Text("Food", go.transform))
                .Set("_ammo", Make.Text("Ammo", go.transform)).Set("_keys", Make.Text("Keys", go.transform))
                .Set("_healthBar", Make.Image("Health", go.transform))
                .Set("_pistolIncreasedClip", Make.Sprite("Pistol Clip+")).Set("_shotgunIncreasedClip", Make.Sprite("Shotgun Clip+"));
            foreach (var (weapon, count) in new[] { ("Pistol", 10), ("Shotgun", 4), ("Rifle", 20) })
            {
                var background = Make.Image(weapon + " Clip", go.transform);
                var rounds = new Image[count];
                for (var i = 0; i < count; i++) rounds[i] = Make.Image("Round " + (i + 1), background.transform);
                bar.Set("_" + weapon.ToLower() + "AmmosBg", background).Set("_" + weapon.ToLower() + "Ammos", rounds);
            }
        }

        private static global::Player PlayerObject(Vector3 position)
        {
            var go = Make.Go("Player", null, typeof(Rigidbody2D));
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Player");
            go.transform.position = position;
            Make.Box(go, 0.6f, 1.8f);
            Make.Renderer(go, "Hero", "Middleground");
            Make.Animator(go, Assets.HeroController);
            var legs = Make.Go("Legs", go.transform);
            Make.Renderer(legs, "Hero Legs", "Middleground");
            var legsAnimator = Make.Animator(legs, Assets.LegsController);
            var foots = Make.Go("Foots", go.transform).transform;
            foots.localPosition = new Vector3(0f, -0.9f, 0f);
            Make.Go("Hand", go.transform).AddComponent<PlayerHand>();
            Make.Go("Touch Zone", go.transform).AddComponent<PlayerTouchZone>()
                .Set("_pointA", new Vector2(-1f, -1f)).Set("_pointB", new Vector2(1f, 1f));
            go.AddComponent<PlayerOnLadder>().Set("_footsPosition", foots).ClimbSounds = Sound.Wrap(AudioClip.Create("Ladder Step", 0.3f));
            // Heard by the enemies near the hero when he climbs (PlayerOnLadder.LadderClimbSound).
            Make.Go("Sound Caster", go.transform).AddComponent<SoundCaster>().Range = 8f;
            var player = go.AddComponent<global::Player>();
            player.RunSpeed = 3f;
            player.Set("_runBackSpeed", 2f).Set("_healSound", Sound.Wrap(AudioClip.Create("Hero Heal", 1f)))
                .Set("_deathSound", Sound.Wrap(AudioClip.Create("Hero Death", 1f)));
            player.GetComponent<PlayerAnimatorHandler>().Set("_legsAnimator", legsAnimator);
            return player;
        }
    }
}
