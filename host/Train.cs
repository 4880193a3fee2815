using UnityEngine;
using UnityEngine.UI;
using UiEvent = UnityEngine.EventSystems.EventTriggerType;

namespace Host
{
    /// <summary>
    /// The train of a road scene, as its prefab would be: the TrainController with its systems
    /// (speed, electricity, lights, vents; each with its power thresholds per train type), the
    /// depreciation and vent panels, the cargo panels, the baked states per train type (which
    /// cargo panel the type carries), the food and medkit extractors, the console with its panel,
    /// the passengers, and the arrival lever. Each panel wears on the roads of its stations
    /// (_activeStations): the brake lock and the vents on the empty train's roads, each cargo panel
    /// on a road of its type. Left running past the lever, the train breaks down (BreakTrain, on a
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

            train.Set("_defaultDisabledChatContacts", new int[0]).Set("_lastChatContactDialogs", new[] { 1 })
                .Set("_cargoPowerConsumption", PerType4).Set("_consolePowerConsumption", new[] { 10, 10, 10, 10 })
                .Set("_batteryAmount", new[] { 100, 100, 100, 100 })
                .Set("_leftBorder", leftBorder).Set("_rightBorder", rightBorder);

            Systems(go);
            var panels = Make.Ui("Panels", go.transform, typeof(Canvas)).transform;
            Depreciation(panels);
            Vents(panels);
            Bake(train, panels, CargoOne(panels), null, CargoTwo(panels), CargoThree(panels));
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
                x += 1.5f;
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

        /// <summary>The bit of a road's scene in a panel's _activeStations (as
        /// TrainController.SystemIsBroken reads it).</summary>
        private static int Station(int sceneNumber)
        {
            return 1 << (sceneNumber / 2 - 1);
        }

        /// <summary>The baked state of each train type (Type1, Empty, Type3, Type4): the brake lock
        /// and the vents in every train, and the cargo panel of that type alone.</summary>
        private static void Bake(TrainController train, Transform panels, params Component[] cargoByType)
        {
            train.Set("_toBake", new[] { panels });
            train.BakedStates = new TrainBakedState[cargoByType.Length];
            for (var i = 0; i < cargoByType.Length; i++)
            {
                var state = (TrainBakedState)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(TrainBakedState));
                state.Objects = new TrainBakedObjectState[panels.childCount];
                for (var c = 0; c < panels.childCount; c++)
                {
                    var child = panels.GetChild(c);
                    var cargo = System.Array.FindIndex(cargoByType, p => p != null && p.transform == child);
                    state.Objects[c] = new TrainBakedObjectState(child) { IsEnabled = cargo < 0 || cargo == i };
                }
                train.BakedStates[i] = state;
            }
        }

        /// <summary>The systems, each on while the train's draw stays under its threshold for the
        /// train's type (Type1, Empty, Type3, Type4): a fresh train draws 30 (40 with cargo); as the
        /// panels wear, the lights go off first, then the electricity (the console's tabs), the
        /// vents, and last the speed.</summary>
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
                .Set("_trainWheelsSound", Source("Wheels")).Set("_powerTreshold", new[] { 68, 85, 68, 68 });

            go.AddComponent<TrainSystemElectricity>().Set("_powerTreshold", new[] { 55, 53, 50, 55 })
                .Set("_electicityShadow", Make.Renderer(Make.Go("Electricity Shadow", go.transform), "Shadow", "Foreground"))
                .Set("_foodExtractor", Extractor(go.transform, "Food Extractor", ItemType.Food))
                .Set("_medkitsExtractor", Extractor(go.transform, "Medkit Extractor", ItemType.MedKit, 4f))
                .Set("_radio", Source("Radio"));
            go.AddComponent<TrainSystemLights>().Set("_powerTreshold", new[] { 50, 48, 45, 50 })
                .Set("_lightsShadow", Make.Renderer(Make.Go("Lights Shadow", go.transform), "Shadow", "Foreground"));
            go.AddComponent<TrainSystemVents>().Set("_powerTreshold", new[] { 60, 60, 55, 60 })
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
            var top = Make.Ui("Top", go.transform).transform;
            top.localPosition = new Vector3(0f, 100f, 0f);
            var panel = go.AddComponent<TrainDepreciationPanel>().Set("_activeStations", Station(2) | Station(6))
                .Set("_secondsToLock", new[] { 60f, 60f, 60f, 60f }).Set("_handleDragFactor", 3f)
                .Set("_handle", handle).Set("_fillSlider", Gauge("Fill", go.transform, 0f)).Set("_barsPanel", bars)
                .Set("_spacingFree", 2f).Set("_spacingClamp", -1f).Set("_lockedBars", locked)
                .Set("_topMark", top).Set("_bottomMark", Make.Ui("Bottom", go.transform).transform)
                .Set("_sparks", Make.Go("Sparks", go.transform));
            Make.Trigger(handle, UiEvent.PointerDown, panel, "OnHandleDrag", true);
            Make.Trigger(handle, UiEvent.PointerUp, panel, "OnHandleDrag", false);
            Make.Trigger(handle, UiEvent.Submit, panel, "OnHandleSubmit");
            Make.Trigger(handle, UiEvent.Move, panel, "OnHandleMove");
        }

        /// <summary>A gauge: an image drawn filled to its fill amount.</summary>
        private static Image Gauge(string name, Transform parent, float fill)
        {
            var image = Make.Image(name, parent);
            image.type = Image.Type.Filled;
            image.fillAmount = fill;
            return image;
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
                vents[i] = Gauge("Vent " + (i + 1), go.transform, 0.5f);
                buttons[i] = Make.Button("Vent Button " + (i + 1), go.transform, "Vent");
                Make.Trigger(buttons[i], UiEvent.PointerDown, panel, "VentButtonOn", i);
                Make.Trigger(buttons[i], UiEvent.PointerUp, panel, "VentButtonOff", i);
                Make.Trigger(buttons[i], UiEvent.Submit, panel, "VentOnSubmit", i);
            }
            panel.Set("_activeStations", Station(2) | Station(6)).Set("_percentsPerSecOnPressed", new[] { 60f, 60f, 60f, 60f })
                .Set("_secondsToHeat", new[] { 30f, 30f, 30f, 30f }).Set("_percentsOnSubmit", new[] { 10f, 10f, 10f, 10f })
                .Set("_vents", vents).Set("_buttons", buttons).Set("_highColor", Color.red).Set("_lowColor", Color.blue)
                .Set("_sparks", Make.Go("Sparks", go.transform));
        }

        /// <summary>A cargo panel (inactive until its train type's state is restored): it wears in the
        /// given seconds on the road of its station.</summary>
        private static T Cargo<T>(Transform parent, string name, int sceneNumber, float seconds) where T : Component
        {
            var go = Make.Ui(name, parent);
            go.SetActive(false);
            Consumer(go);
            return go.AddComponent<T>().Set("_activeStations", Station(sceneNumber)).Set("_secondsToLock", new[] { seconds, seconds, seconds, seconds })
                .Set("_sparks", Make.Go("Sparks", go.transform));
        }

        /// <summary>Type1's cargo: two sliders; the left one drifts off, the Up and Down buttons
        /// (held) bring the right one to it.</summary>
        private static TrainCargoOnePanel CargoOne(Transform parent)
        {
            var panel = Cargo<TrainCargoOnePanel>(parent, "Cargo One Panel", 8, 20f);
            var up = Make.Button("Cargo Up", panel.transform, "Up");
            var down = Make.Button("Cargo Down", panel.transform, "Down");
            foreach (var (button, direction) in new[] { (up, 1), (down, -1) })
            {
                Make.Trigger(button, UiEvent.PointerDown, panel, "OnButtonOn", direction);
                Make.Trigger(button, UiEvent.PointerUp, panel, "OnButtonOff");
                Make.Trigger(button, UiEvent.Submit, panel, "OnSubmit", direction);
            }
            return panel.Set("_wheelSpeed", new[] { 40f, 40f, 40f, 40f }).Set("_maxOffset", 100)
                .Set("_sliderLeft", Make.Image("Left Slider", panel.transform).rectTransform)
                .Set("_sliderRight", Make.Image("Right Slider", panel.transform).rectTransform)
                .Set("_buttonUp", up).Set("_buttonDown", down);
        }

        /// <summary>Type3's cargo: a crystal whose four sides heat in turn; the handle turns it (a
        /// submit turns it a side on), the button cools the side in front.</summary>
        private static TrainCargoTwoPanel CargoTwo(Transform parent)
        {
            var panel = Cargo<TrainCargoTwoPanel>(parent, "Cargo Two Panel", 25, 40f);
            var handle = Make.Ui("Crystal Handle", panel.transform).AddComponent<Slider>();
            Make.Trigger(handle, UiEvent.PointerDown, panel, "OnHandleDrag");
            Make.Trigger(handle, UiEvent.PointerUp, panel, "OnHandleRelease");
            Make.Trigger(handle, UiEvent.Submit, panel, "OnHandleSubmit");
            Make.Trigger(handle, UiEvent.Move, panel, "OnHandleMove");
            var cool = Make.Button("Cool Crystal", panel.transform, "Cool");
            Make.Trigger(cool, UiEvent.PointerClick, panel, "OnButtonClick");
            Make.Trigger(cool, UiEvent.Submit, panel, "OnButtonSubmit");
            var crystal = Make.Image("Crystal", panel.transform);
            crystal.sprite = Make.Sprite("Crystal");
            var lights = new Image[4];
            for (var i = 0; i < lights.Length; i++) lights[i] = Make.Image("Crystal Light " + (i + 1), panel.transform);
            return panel.Set("_crystalImage", crystal).Set("_crystalFillImage", Make.Image("Crystal Fill", crystal.transform))
                .Set("_crystalTurnImage", Make.Sprite("Crystal Turn")).Set("_lightsImages", lights).Set("_sliderHandle", handle);
        }

        /// <summary>Type4's cargo: red dots heat on a strip that a line sweeps (Start); a hit
        /// cools the dots under the line.</summary>
        private static TrainCargoThreePanel CargoThree(Transform parent)
        {
            var panel = Cargo<TrainCargoThreePanel>(parent, "Cargo Three Panel", 35, 20f);
            var dots = Make.Ui("Red Dots", panel.transform).transform;
            for (var i = 0; i < 17; i++) Make.Image("Dot " + (i + 1), dots).rectTransform.anchoredPosition = new Vector2(-143f + i * 13.4f, 0f);
            Make.Button("Start Line", panel.transform, "Start", panel, "OnPlayButtonClick");
            return panel.Set("_movingLine", Make.Image("Line", panel.transform).rectTransform).Set("_redDotsParent", dots)
                .Set("_hitButton", Make.Button("Hit Line", panel.transform, "Hit", panel, "OnHitButtonClick"));
        }

        /// <summary>The console in the cabin and its screen: the reactor and speed page (Net)
        /// and the chat, code and map pages (ConsolePages), chosen by the toggles of one group.</summary>
        private static void Console(GameObject train, float x)
        {
            var console = Make.Go("Console", train.transform);
            var screen = Make.Panel("Console Panel", console.transform, typeof(Canvas), typeof(GraphicRaycaster), typeof(ToggleGroup));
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
            ConsolePages.Chat(pages[(int)TrainConsolePage.Chat].transform);
            ConsolePages.Craft(pages[(int)TrainConsolePage.Code].transform);
            ConsolePages.Map(pages[(int)TrainConsolePage.Map].transform);

            Toggle Tab(string name, TrainConsolePage page)
            {
                var toggle = Make.Ui(name, screen.transform, typeof(Image)).AddComponent<Toggle>();
                Make.Label("Text", toggle.transform, name);
                toggle.onValueChanged.AddPersistentListener(panel, "SetPage", (int)page);
                toggle.group = screen.GetComponent<ToggleGroup>();
                return toggle;
            }
            var misc = Tab("Net", TrainConsolePage.Net).Set("_isOn", true);
            panel.Pages = pages;
            panel.Set("_miscButton", misc).Set("_chatButton", Tab("Chat", TrainConsolePage.Chat))
                .Set("_codeButton", Tab("Code", TrainConsolePage.Code)).Set("_mapButton", Tab("Map", TrainConsolePage.Map))
                .Set("_chatUnreadMark", Make.Image("Unread", screen.transform)).Set("_screenEffect", Make.Image("Screen Effect", screen.transform))
                .Set("_firstSelected", misc.gameObject)
                .Set("_mapBlinkSprite", Make.Sprite("Map Blink")).Set("_mapRegularSprite", Make.Sprite("Map"))
                .Set("_codeBlinkSprite", Make.Sprite("Code Blink")).Set("_codeRegularSprite", Make.Sprite("Code"))
                .Set("_miscBlinkSprite", Make.Sprite("Net Blink")).Set("_miscRegularSprite", Make.Sprite("Net"));
            var close = Make.Button("Close Console", screen.transform, "Close");

            console.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(console, "Console", "Middleground");
            console.AddComponent<TrainConsole>().Set("_panelInstance", panel).Set("_closeButton", close);
        }
    }
}
