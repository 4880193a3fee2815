using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The train of a road scene, as its prefab would be: the TrainController with its systems
    /// (speed, electricity, lights, vents; each with its power thresholds per train type), the
    /// depreciation and vent panels, the cargo panels (inactive: the first roads run an empty
    /// train), the baked states per train type, the food and medkit extractors, the console with
    /// its panel, the passengers, and the arrival lever. Breakdowns are off on this road
    /// (_activeStations 0). Left running past the lever, the train breaks down (BreakTrain, on a
    /// road's signal with BreakdownKey). At a station the train stands outside (Outside).
    /// </summary>
    public static class Train
    {
        private static readonly int[] PerType4 = { 0, 0, 0, 0 };

        /// <summary>The key of the road's signal that breaks a train left running down.</summary>
        public const int BreakdownKey = 2;

        public static TrainController Build(Transform parent, float left, float right)
        {
            var go = Make.Go("Train", parent);
            var train = go.AddComponent<TrainController>();
            var leftBorder = Make.Go("Left Border", go.transform).transform;
            leftBorder.position = new Vector3(left, 0f, 0f);
            var rightBorder = Make.Go("Right Border", go.transform).transform;
            rightBorder.position = new Vector3(right, 0f, 0f);
            Make.Go("Chatter Zone", go.transform).transform.position = new Vector3((left + right) / 2f, 0f, 0f);
            var seat = Make.Go("HeroSitPoint", go.transform).transform;
            seat.position = new Vector3(left + 2f, 0f, 0f);

            train.Set("_defaultDisabledChatContacts", new int[0]).Set("_lastChatContactDialogs", new int[0])
                .Set("_cargoPowerConsumption", PerType4).Set("_consolePowerConsumption", new[] { 10, 10, 10, 10 })
                .Set("_batteryAmount", new[] { 100, 100, 100, 100 })
                .Set("_toBake", new Transform[0]).Set("_leftBorder", leftBorder).Set("_rightBorder", rightBorder);
            train.BakedStates = new TrainBakedState[4];
            for (var i = 0; i < 4; i++)
            {
                train.BakedStates[i] = (TrainBakedState)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(TrainBakedState));
                train.BakedStates[i].Objects = new TrainBakedObjectState[0];
            }

            Systems(go);
            var panels = Make.Ui("Panels", go.transform, typeof(Canvas)).transform;
            Depreciation(panels);
            Vents(panels);
            Cargo<TrainCargoOnePanel>(panels, "Cargo One Panel");
            Cargo<TrainCargoTwoPanel>(panels, "Cargo Two Panel");
            Cargo<TrainCargoThreePanel>(panels, "Cargo Three Panel");
            Console(go, left + 6f);
            Passengers(go.transform, left + 11f);
            Breakdown(go);
            return train;
        }

        /// <summary>The breakdown: placeholder effects (smoke, sparks, steam), the two shadows
        /// that darken the cabin (clear until then) and its sound; a black screen, then the next
        /// scene.</summary>
        private static void Breakdown(GameObject train)
        {
            var effects = new ParticleSystem[3];
            var names = new[] { "Smoke", "Sparks", "Steam" };
            for (var i = 0; i < effects.Length; i++) effects[i] = Make.Add<ParticleSystem>("Breakdown " + names[i], train.transform);
            SpriteRenderer Shadow(string name)
            {
                var shadow = Make.Renderer(Make.Go(name, train.transform), "Shadow", "Foreground");
                shadow.color = new Color(1f, 1f, 1f, 0f);
                return shadow;
            }
            train.AddComponent<BreakTrain>().Set("_byKey", BreakdownKey).Set("_effects", effects)
                .Set("_shadow1", Shadow("Breakdown Shadow 1")).Set("_shadow2", Shadow("Breakdown Shadow 2"))
                .Set("_onEffectsStart", Sound.Wrap(AudioClip.Create("Train Breakdown", 5f)));
        }

        /// <summary>The train outside, at a station's platform: its look by the train's type
        /// (TrainController.TrainType), and its wheels, which turn as it moves.</summary>
        public static TrainOutside Outside(Transform parent, float x)
        {
            var go = Make.Go("Train Outside", parent);
            go.transform.position = new Vector3(x, 0f, 0f);
            var sprites = new Sprite[4];
            for (var i = 0; i < sprites.Length; i++) sprites[i] = Make.Sprite("Train " + (TrainController.TrainType)i);
            return go.AddComponent<TrainOutside>().Set("_trainTypeSprites", sprites)
                .Set("_renderer", Make.Renderer(go, "Train Empty", "Background")).Set("_wheels", Wheels(go.transform));
        }

        private static WheelsController Wheels(Transform parent)
        {
            var wheels = Make.Go("Wheels", parent);
            Make.Renderer(wheels, "Wheels");
            Make.Animator(wheels, Make.Controller("Wheels", "Idle"));
            return wheels.AddComponent<WheelsController>();
        }

        /// <summary>The passengers' seats: every passenger of the game sits in the train (those
        /// not on the roster, or dead on it, leave at the start), under the chatter manager.</summary>
        private static void Passengers(Transform train, float x)
        {
            var chatter = Make.Go("Passangers", train).AddComponent<Passangers.ChatterManager>();
            foreach (var prefab in Assets.PassengerPrefabs)
            {
                var passenger = Object.Instantiate(prefab.gameObject, chatter.transform);
                passenger.name = prefab.name;
                passenger.transform.position = new Vector3(x, 0f, 0f);
                x += 2f;
            }
        }

        /// <summary>The arrival lever: near the road's end it shows, and pulling it loads the
        /// next scene.</summary>
        public static TrainStopHandle StopHandle(Transform parent, float x)
        {
            var go = Make.Go("Stop Handle", parent);
            go.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(go, "Stop Handle", "MiddlePlus");
            Make.Animator(go, Make.Controller("Stop Handle", "None", "Show", "Hide"));
            return go.AddComponent<TrainStopHandle>().Set("_arrivedText", "Main/Arrived")
                .Set("_soundToPlay", Sound.Wrap(AudioClip.Create("Stop Handle", 1f)));
        }

        private static int[] Thresholds()
        {
            return new[] { 1000, 1000, 1000, 1000 };
        }

        private static void Systems(GameObject go)
        {
            var sounds = Make.Go("Sounds", go.transform);
            AudioSource Source(string name)
            {
                var source = Make.Go(name, sounds.transform).AddComponent<AudioSource>();
                source.clip = AudioClip.Create(name, 10f);
                source.loop = true;
                source.volume = 0.5f;
                source.Play();
                return source;
            }
            Wheels(go.transform);
            go.AddComponent<TrainSystemSpeed>().Set("_trainSound", Source("Train")).Set("_trainBigSound", Source("Train Big"))
                .Set("_trainWheelsSound", Source("Wheels")).Set("_powerTreshold", Thresholds());

            go.AddComponent<TrainSystemElectricity>().Set("_powerTreshold", Thresholds())
                .Set("_electicityShadow", Make.Renderer(Make.Go("Electricity Shadow", go.transform), "Shadow", "Foreground"))
                .Set("_foodExtractor", Extractor(go.transform, "Food Extractor", ItemType.Food))
                .Set("_medkitsExtractor", Extractor(go.transform, "Medkit Extractor", ItemType.MedKit, 4f))
                .Set("_radio", Source("Radio"));
            go.AddComponent<TrainSystemLights>().Set("_powerTreshold", Thresholds())
                .Set("_lightsShadow", Make.Renderer(Make.Go("Lights Shadow", go.transform), "Shadow", "Foreground"));
            go.AddComponent<TrainSystemVents>().Set("_powerTreshold", Thresholds())
                .Set("_ventObject", Make.Go("Vent", go.transform).transform);
        }

        private static PickableItemsSpawner Extractor(Transform parent, string name, ItemType type, float x = 0f)
        {
            var go = Make.Go(name, parent);
            go.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(go, name, "Middleground");
            Make.Animator(go, Make.Controller(name, "Idle"));
            var spawner = go.AddComponent<PickableItemsSpawner>();
            spawner.ContainedItem = Assets.Item(type);
            return spawner;
        }

        private static TrainPowerConsumer Consumer(GameObject go)
        {
            return go.AddComponent<TrainPowerConsumer>().Set("_minConsumption", new[] { 10, 10, 10, 10 })
                .Set("_maxConsumption", new[] { 40, 40, 40, 40 }).Set("_warningPercent", new[] { 50, 50, 50, 50 })
                .Set("_displayBase", Make.Label("Base Power", go.transform, ""))
                .Set("_displayOveruse", Make.Label("Overuse", go.transform, ""))
                .Set("_displayFull", Make.Label("Power", go.transform, ""))
                .Set("_okImage", Make.Image("OK", go.transform));
        }

        private static void Depreciation(Transform parent)
        {
            var go = Make.Ui("Depreciation Panel", parent);
            Consumer(go);
            var handle = Make.Ui("Handle", go.transform).AddComponent<Slider>();
            var bars = Make.Ui("Bars", go.transform).AddComponent<VerticalLayoutGroup>();
            var locked = new Image[3];
            for (var i = 0; i < locked.Length; i++) locked[i] = Make.Image("Locked Bar " + (i + 1), bars.transform);
            go.AddComponent<TrainDepreciationPanel>().Set("_activeStations", 0).Set("_secondsToLock", new[] { 60f, 60f, 60f, 60f })
                .Set("_handle", handle).Set("_fillSlider", Make.Image("Fill", go.transform)).Set("_barsPanel", bars)
                .Set("_spacingFree", 2f).Set("_spacingClamp", -1f).Set("_lockedBars", locked)
                .Set("_topMark", Make.Ui("Top", go.transform).transform).Set("_bottomMark", Make.Ui("Bottom", go.transform).transform)
                .Set("_sparks", Make.Go("Sparks", go.transform));
        }

        private static void Vents(Transform parent)
        {
            var go = Make.Ui("Vent Panel", parent);
            Consumer(go);
            var vents = new Image[4];
            var buttons = new Button[4];
            var panel = go.AddComponent<TrainVentPanel>();
            for (var i = 0; i < 4; i++)
            {
                vents[i] = Make.Image("Vent " + (i + 1), go.transform);
                vents[i].fillAmount = 0.5f;
                buttons[i] = Make.Button("Vent Button " + (i + 1), go.transform, "Vent", panel, "VentOnSubmit", i);
            }
            panel.Set("_activeStations", 0).Set("_percentsPerSecOnPressed", new[] { 20f, 20f, 20f, 20f })
                .Set("_secondsToHeat", new[] { 30f, 30f, 30f, 30f }).Set("_percentsOnSubmit", new[] { 10f, 10f, 10f, 10f })
                .Set("_vents", vents).Set("_buttons", buttons).Set("_highColor", Color.red).Set("_lowColor", Color.blue)
                .Set("_sparks", Make.Go("Sparks", go.transform));
        }

        private static void Cargo<T>(Transform parent, string name) where T : Component
        {
            var go = Make.Ui(name, parent);
            go.SetActive(false);
            Consumer(go);
            go.AddComponent<T>();
        }

        /// <summary>The console in the cabin and its screen: the reactor and speed page (Net)
        /// and the chat, code and map pages, chosen by the toggles.</summary>
        private static void Console(GameObject train, float x)
        {
            var screen = Make.Panel("Console Panel", train.transform, typeof(Canvas), typeof(GraphicRaycaster));
            var panel = screen.gameObject.AddComponent<TrainConsolePanel>();
            var pages = new CanvasGroup[4];
            foreach (TrainConsolePage page in new[] { TrainConsolePage.Net, TrainConsolePage.Chat, TrainConsolePage.Code, TrainConsolePage.Map })
            {
                pages[(int)page] = Make.Panel(page + " Page", screen.transform);
            }
            var net = pages[(int)TrainConsolePage.Net].transform;
            net.gameObject.AddComponent<TrainConsoleSpeedPanel>().Set("_slider", Make.Ui("Road Progress", net).AddComponent<Slider>())
                .Set("_speed", Make.Label("Speed", net, ""));
            net.gameObject.AddComponent<TrainConsoleReactorControl>().Set("_maxPowerText", Make.Label("Max Power", net, ""))
                .Set("_currentPowerText", Make.Label("Current Power", net, "")).Set("_consolePowerText", Make.Label("Console Power", net, ""))
                .Set("_currentPowerImage", Make.Image("Power", net)).Set("_depSystemImage", Make.Image("Depreciation", net))
                .Set("_ventSystemImage", Make.Image("Vents", net))
                .Set("_bigGreen", Make.Sprite("Big Green")).Set("_bigRed", Make.Sprite("Big Red"))
                .Set("_smallGreen", Make.Sprite("Small Green")).Set("_smallRed", Make.Sprite("Small Red"));

            Toggle Tab(string name, TrainConsolePage page)
            {
                var toggle = Make.Ui(name, screen.transform, typeof(Image)).AddComponent<Toggle>();
                Make.Label("Text", toggle.transform, name);
                toggle.onValueChanged.AddPersistentListener(panel, "SetPage", (int)page);
                return toggle;
            }
            var misc = Tab("Net", TrainConsolePage.Net);
            panel.Pages = pages;
            panel.Set("_miscButton", misc).Set("_chatButton", Tab("Chat", TrainConsolePage.Chat))
                .Set("_codeButton", Tab("Code", TrainConsolePage.Code)).Set("_mapButton", Tab("Map", TrainConsolePage.Map))
                .Set("_chatUnreadMark", Make.Image("Unread", screen.transform)).Set("_screenEffect", Make.Image("Screen Effect", screen.transform))
                .Set("_firstSelected", misc.gameObject)
                .Set("_mapBlinkSprite", Make.Sprite("Map Blink")).Set("_mapRegularSprite", Make.Sprite("Map"))
                .Set("_codeBlinkSprite", Make.Sprite("Code Blink")).Set("_codeRegularSprite", Make.Sprite("Code"))
                .Set("_miscBlinkSprite", Make.Sprite("Net Blink")).Set("_miscRegularSprite", Make.Sprite("Net"));
            var close = Make.Button("Close Console", screen.transform, "Close");

            var console = Make.Go("Console", train.transform);
            console.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(console, "Console", "Middleground");
            console.AddComponent<TrainConsole>().Set("_panelInstance", panel).Set("_closeButton", close);
        }
    }
}
