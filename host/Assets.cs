/*
 * Builds each asset the scenes share (settings objects, price data, area themes, animator
 * controllers and UI prefabs) and publishes them through static properties. Create is the only
 * entry point here, and its steps feed one another. The area themes exist before the Outdoor
 * lookup, and Click and the passenger prefabs exist before the interface prefabs read them. The
 * effects also come before the enemies, because the explosive zombie's AddExplodable reads the
 * blast prefab. Each prefab is built with the Make helpers, and its private fields are filled
 * through chained Set calls, each returning the component it was called on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The project's assets shared by the scenes (settings objects, prefabs), created once per
    /// run as the asset files would be loaded. Art is a blank placeholder.
    /// </summary>
    public static partial class Assets
    {
        public static GameManagerSettings Settings { get; private set; }
        public static PassangersSettings Passangers { get; private set; }
        public static InterfaceManagerSettings Interface { get; private set; }
        public static ItemsBase ItemsBase { get; private set; }
        public static ContainerItemConditions ContainerConditions { get; private set; }
        /// <summary>
        /// Keyed by "Indoor", "Outdoor" and "Road". Create fills it with the indexer, so a second
        /// call replaces entries instead of throwing on duplicate keys.
        /// </summary>
        public static Dictionary<string, AreaTheme> Themes { get; } = new Dictionary<string, AreaTheme>();
        public static RuntimeAnimatorController HeroController { get; private set; }
        public static RuntimeAnimatorController LegsController { get; private set; }
        public static Sound Click { get; private set; }

        /// <summary>
        /// The call order matters: Click must be set before CreateInterfaceSettings, whose pause
        /// buttons copy it, and CreatePassengers must run before it too, because the results panel
        /// snapshots PassengerPrefabs.
        /// </summary>
        public static void Create()
        {
            Settings = ScriptableObject.CreateInstance<GameManagerSettings>();
            // A new game's roster (ItemsManager.LoadIntroItems): they ride the first road.
            Settings.InitPassangers = new[] { "Doctor", "Mechanic" };
            Passangers = ScriptableObject.CreateInstance<PassangersSettings>();
            ContainerConditions = ScriptableObject.CreateInstance<ContainerItemConditions>();
            ItemsBase = CreateItemsBase();
            foreach (var theme in new[] { "Indoor", "Outdoor", "Road" })
            {
                var area = ScriptableObject.CreateInstance<AreaTheme>();
                area.name = theme + " Theme";
                // Each theme gets its own 30-second ambience clip, stored in the private _ambient
                // field through Set.
                area.Set("_ambient", Sound.Wrap(AudioClip.Create(theme + " Ambience", 30f)));
                Themes[theme] = area;
            }
            // Only Outdoor gets random sounds; the indexer lookup works because the loop above has
            // already added the key. The crow clip carries an interval range of 10 to 30 seconds.
            Themes["Outdoor"].Set("_randomSounds", new[] { new RandomSound { Sound = Sound.Wrap(AudioClip.Create("Crow", 3f)), MinInterval = 10f, MaxInterval = 30f } });
            Click = Sound.Wrap(AudioClip.Create("Click", 0.2f));
            HeroController = CreateHeroController();
            // The legs controller has just the two states named here.
            LegsController = Make.Controller("Legs", "Idle", "Walk");
            // CreatePassengers must come before CreateInterfaceSettings, because
            // PassangersResultPrefab copies PassengerPrefabs into an array when it runs.
            CreatePassengers();
            Interface = CreateInterfaceSettings();
            // CreateEffects must come before CreateEnemies, because ExplosiveZombie calls
            // AddExplodable, which reads _blast.
            CreateWeapons();
            CreateEffects();
            CreateEnemies();
        }

        /// <summary>Every item type with a price range (the shop's and the garbage payout's
        /// data).</summary>
        private static ItemsBase CreateItemsBase()
        {
            var items = ScriptableObject.CreateInstance<ItemsBase>();
            items.ItemsEntries = new List<ItemEntry>();
            // Walks every ItemType value except None, so adding an enum member adds a shop entry.
            // Each entry is named by the member's ToString and gets the same 5 to 15 price range
            // and an amount of 1.
            foreach (ItemType type in System.Enum.GetValues(typeof(ItemType)))
            {
                if (type == ItemType.None) continue;
                items.ItemsEntries.Add(new ItemEntry { Name = type.ToString(), MinCost = 5, MaxCost = 15, Amount = 1 });
            }
            return items;
        }

        /// <summary>The hero's states and layers that the scripts play and weigh,
        /// with the animation events they wait for and the state behaviours that show or hide
        /// the legs and the weapon (entering a state that shows the weapon ends a reload).</summary>
        private static RuntimeAnimatorController CreateHeroController()
        {
            var hero = new RuntimeAnimatorController { name = "Hero" };
            // Local helper whose arguments are, in order: the clip length, whether it loops, the
            // state played when it ends (null for none), and whether the legs, the weapon and
            // turning are on. Each state gets its own behaviour instance.
            void State(string name, float length, bool loop, string next, bool legs, bool weapon, bool turn, params AnimationEvent[] events)
            {
                var behaviour = ScriptableObject.CreateInstance<HeroAnimationBehaviour>();
                behaviour.LegsVisible = legs;
                behaviour.WeaponVisible = weapon;
                behaviour.TurnEnabled = turn;
                // Healing is set only on the state named exactly "Heal".
                behaviour.Healing = name == "Heal";
                // Only the first event is checked. "Reload Shotgun" starts with BulletInserted, so
                // it gets the insert sound, while the pistol and rifle reloads, whose first event
                // is FillClip, get the close sound instead. Checking the length first makes states
                // with no events get false rather than an index error.
                behaviour.ReloadInsertSound = events.Length > 0 && events[0].functionName == "BulletInserted";
                // A reload opens the weapon as it starts; a clip put in at once (FillClip) closes it too.
                behaviour.ReloadOpenSound = name.StartsWith("Reload ");
                behaviour.ReloadCloseSound = events.Length > 0 && events[0].functionName == "FillClip";
                hero.AddState(name, length, loop, next, events).Behaviours.Add(behaviour);
            }
            // Idle loops with no next state; every one-shot below that names Idle returns to it
            // when its clip ends.
            State("Idle", 1f, true, null, true, true, true);
            State("Attack", 0.3f, false, "Idle", true, true, true);
            State("Damage", 0.3f, false, "Idle", true, true, true);
            State("Kick", 0.3f, false, "Idle", true, true, true);
            // Both deaths hide the legs and the weapon, disable turning, and have no next state,
            // so they hold on their last frame.
            State("Dead", 1f, false, null, false, false, false);
            State("Dead Headshot", 1f, false, null, false, false, false);
            State("Heal", 1f, false, "Idle", true, false, false, new AnimationEvent(0.8f, "HealAnimationEvent"));
            // Three idle variants share one setup: a 2-second clip that hides the weapon but keeps
            // turning.
            foreach (var name in new[] { "Cough", "Smoke", "01" }) State(name, 2f, false, "Idle", true, false, true);
            foreach (var name in new[] { "SFalling", "STurn" }) State(name, 1f, false, null, false, false, false);
            // On a side ladder: Ladder Iddle grabs it and steps while on it (left when OnLadder
            // goes off); the dismount at the top and the mount from the top move the hero by the
            // frames that PlayerOnLadder switches on, 0 first and -1 last.
            AnimationEvent[] Frames(string method, params int[] frames)
            {
                var events = new AnimationEvent[frames.Length];
                // Events are spaced 0.1 s apart, and each list's integer goes into the event's
                // parameter. Climb Up's seven frames land at 0 to 0.6 s, matching its 0.6 s clip;
                // Climb Down's five land at 0 to 0.4 s, matching its 0.4 s clip.
                for (var i = 0; i < frames.Length; i++) events[i] = new AnimationEvent(0.1f * i, method, frames[i]);
                return events;
            }
            State("Ladder Iddle", 0.6f, true, null, false, false, false, new AnimationEvent(0f, "GrabLadder"), new AnimationEvent(0.3f, "LadderClimbSound"));
            // Climbing up ends in Idle, while climbing down returns to Ladder Iddle, so the hero
            // is still on the ladder.
            State("Ladder Climb Up", 0.6f, false, "Idle", false, false, false, Frames("ProcessClimbUpAnimation", 0, 666, 1, 2, 3, 4, -1));
            State("Ladder Climb Down", 0.4f, false, "Ladder Iddle", false, false, false, Frames("ProcessClimbDownAnimation", 0, 1, 2, 3, -1));
            hero.AddTransition("Ladder Iddle", "Idle", "OnLadder", false);
            foreach (var weapon in new[] { "Pistol", "Rifle" })
            {
                // Pistol and rifle reloads are one-shot 0.8 s clips that fill the clip 0.5 s in,
                // then return to Idle.
                State("Reload " + weapon, 0.8f, false, "Idle", true, false, true, new AnimationEvent(0.5f, "FillClip"));
            }
            // The shotgun is loaded shell by shell until the clip is full or the shells run out.
            State("Reload Shotgun", 0.5f, true, null, true, false, true, new AnimationEvent(0.3f, "BulletInserted"));
            // The looping shotgun reload has no next state, so this trigger is its only way back
            // to Idle.
            hero.AddTransition("Reload Shotgun", "Idle", "ReloadInterrupted");
            foreach (var weapon in new[] { "Pistol", "Shotgun", "Rifle" })
            {
                // Start has no next state, unlike Hit and Superhit, which both return to Idle.
                State("Melee " + weapon + " Start", 0.3f, false, null, true, false, false);
                // Damage lands 0.1 s into Hit and 0.15 s into the longer Superhit.
                State("Melee " + weapon + " Hit", 0.3f, false, "Idle", true, false, false, new AnimationEvent(0.1f, "InflictMeleeDamage"));
                State("Melee " + weapon + " Superhit", 0.4f, false, "Idle", true, false, false, new AnimationEvent(0.15f, "InflictMeleeDamage"));
            }
            // Only the layer names are added here; the weights are set elsewhere at run time.
            hero.Layers.AddRange(new[] { "Damaged", "WithHands", "WithItem", "LookUp", "LookDown", "HomeClothes" });
            return hero;
        }

        private static InterfaceManagerSettings CreateInterfaceSettings()
        {
            var settings = ScriptableObject.CreateInstance<InterfaceManagerSettings>();
            settings.Cursor = new Texture2D(32, 32) { name = "Cursor" };
            settings.CursorSprite = Make.Sprite("Cursor");
            settings.IconExclamation = Make.Sprite("Icon Exclamation");
            settings.IconDialogue = Make.Sprite("Icon Dialogue");
            settings.IconHunger = Make.Sprite("Icon Hunger");
            settings.IconIllness = Make.Sprite("Icon Illness");
            settings.GlobalFader = FaderPrefab();
            settings.PauseMenu = PauseMenuPrefab();
            settings.PopupText = PopupTextPrefab();
            settings.LevelInfoPanel = LevelInfoPanelPrefab();
            settings.ProgressLine = ProgressLinePrefab();
            // The misspelled field name is used as declared.
            settings.Liine = LinePrefab();
            settings.RegularText = RegularTextPrefab();
            settings.IconsManager = IconsManagerPrefab();
            settings.PassangerStatsPopup = PassengerStatsPopupPrefab();
            // The Notes array holds a single paper note.
            settings.Notes = new[] { NotePrefab("Note Paper") };
            // The note kinds differ only in the extra component on their Paper child: UIFollow for
            // the simple note, a VerticalLayoutGroup for the chat, and none for the paper and
            // image notes.
            settings.NoteSimple = NotePrefab("Note Simple", typeof(UIFollow));
            settings.NoteImageBased = NotePrefab("Note Image");
            settings.NoteChat = NotePrefab("Note Chat", typeof(VerticalLayoutGroup));
            settings.NoteChatMessageLeft = Make.Prefab("Message Left", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
            settings.NoteChatMessageRight = Make.Prefab("Message Right", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
            // These three fields are private, so they are filled through Set instead of plain
            // assignment.
            settings.Set("_dialogPopupCanvas", DialogCanvasPrefab());
            settings.Set("_passangersResultPanel", PassangersResultPrefab());
            settings.Set("_shopPopup", ShopPrefab());
            settings.FinalGO = FinalPrefab();
            return settings;
        }

        /// <summary>The demo's end card: shown over the black screen, then back to the menu.</summary>
        private static GameObject FinalPrefab()
        {
            var go = CanvasPrefab("Final", typeof(CanvasGroup), typeof(Final));
            // Sort order 1001 sits one above the global fader's 1000, so the end text draws over
            // the black screen.
            go.GetComponent<Canvas>().sortingOrder = 1001;
            // The end card starts fully transparent.
            go.GetComponent<CanvasGroup>().alpha = 0f;
            Make.Label("End Text", go.transform, "Thank you for playing the demo");
            return go;
        }

        /// <summary>A prefab whose root is a screen canvas.</summary>
        private static GameObject CanvasPrefab(string name, params System.Type[] components)
        {
            // Every canvas prefab gets these four components; the extra types are then added in
            // the order given.
            var go = Make.Prefab(name, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        /// <summary>A note on the screen (Note): the paper (an image, with the parts its kind
        /// needs) and its text.</summary>
        private static GameObject NotePrefab(string name, params System.Type[] parts)
        {
            var go = CanvasPrefab(name);
            // The extra parts go on the Paper child, not on the root canvas.
            var paper = Make.Ui("Paper", go.transform, parts);
            paper.AddComponent<Image>();
            Make.Label("Text", paper.transform, "");
            return go;
        }

        private static GameObject FaderPrefab()
        {
            var fader = CanvasPrefab("Global Fader", typeof(CanvasGroup), typeof(GlobalFader));
            // Sort order 1000 puts the fader above the ordinary canvases and just below the end
            // card.
            fader.GetComponent<Canvas>().sortingOrder = 1000;
            Make.Image("Black", fader.transform).color = Color.black;
            return fader;
        }

        private static GameObject PauseMenuPrefab()
        {
            var go = CanvasPrefab("Pause Menu", typeof(CanvasGroup));
            var menu = go.AddComponent<PauseMenu>();
            var list = Make.Ui("Buttons", go.transform).transform;
            // Both restart buttons call ReloadScene; the argument (true for the checkpoint, false
            // for the level) tells them apart.
            var resume = PauseButton("Resume", list, menu, "ToggleMenu", false);
            var checkpoint = PauseButton("Restart Checkpoint", list, menu, "ReloadScene", true);
            var level = PauseButton("Restart Level", list, menu, "ReloadScene", false);
            var save = PauseButton("Save Game", list, menu, "SaveGame");
            // The Volume button becomes a side switch that calls OnChangeVolume with -0.1 or +0.1.
            Make.SideSwitch(PauseButton("Volume", list), menu, "OnChangeVolume", -0.1f, 0.1f);
            var volumeText = Make.Label("Volume Value", list, "");
            var mainMenu = PauseButton("Main Menu", list, menu, "MainMenu");
            PauseButton("Quit", list, menu, "ExitApplication");
            // Column runs after every child exists, so it lays out all nine entries.
            Make.Column(list);
            menu.Set("_defaultSelectedButton", resume).Set("_restartCheckPointButton", checkpoint)
                .Set("_restartLevelButton", level).Set("_saveGameButton", save).Set("_mainMenuButton", mainMenu)
                .Set("_gamepadImage", Make.Image("Gamepad Controls", go.transform))
                .Set("_keyboardImage", Make.Image("Keyboard Controls", go.transform))
                .Set("_currentVolumeText", volumeText);
            return go;
        }

        /// <summary>
        /// With no target or method, as for Volume, the button is created with no click handler of
        /// its own.
        /// </summary>
        private static Button PauseButton(string name, Transform parent, Object target = null, string method = null, object argument = null)
        {
            // The button's label text is the same as its object name.
            var button = Make.Button(name, parent, name, target, method, argument);
            button.gameObject.AddComponent<PauseMenuButton>().Set("_buttonImage", button.GetComponent<Image>())
                .Set("_textElements", button.GetComponentsInChildren<TMPro.TextMeshProUGUI>());
            // Every pause button plays the shared Click sound, which is why Click must already
            // exist.
            button.gameObject.AddComponent<ButtonSoundCaster>().OnClick = Click;
            return button;
        }

        private static GameObject PopupTextPrefab()
        {
            var go = CanvasPrefab("Popup Text", typeof(CanvasGroup));
            var panel = Make.Ui("Panel", go.transform);
            // The three labels and the panel are all children of one Panel object, so the popup
            // can move them together.
            go.AddComponent<PopupText>().Set("_namesText", Make.Label("Names", panel.transform, ""))
                .Set("_countText", Make.Label("Counts", panel.transform, ""))
                .Set("_simpleText", Make.Label("Simple", panel.transform, ""))
                .Set("_popupPanel", panel.transform);
            return go;
        }

        private static GameObject LevelInfoPanelPrefab()
        {
            // Built without CanvasPrefab, so this panel has no scaler or raycaster.
            var go = Make.Prefab("Level Info Panel", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
            go.AddComponent<LevelInfoPanel>().Set("_station", Make.Text("Station", go.transform))
                .Set("_text", Make.Text("Status", go.transform));
            return go;
        }

        /// <summary>A bar over a creature (a world-space canvas).</summary>
        private static GameObject ProgressLinePrefab()
        {
            var go = Make.Prefab("Progress Line", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
            // The fill image is the only visual, and it is handed to ProgressLine as its slider.
            var fill = Make.Image("Fill", go.transform);
            go.AddComponent<ProgressLine>().Set("_progressSlider", fill);
            return go;
        }

        private static GameObject LinePrefab()
        {
            var go = Make.Prefab("Line");
            // The line prefab is just a sprite renderer with no components of its own.
            Make.Renderer(go, "Line", "Foreground");
            return go;
        }

        /// <summary>A text over an object (PopupTextController): child 0 is the panel that
        /// follows it.</summary>
        private static GameObject RegularTextPrefab()
        {
            var go = CanvasPrefab("Regular Text", typeof(CanvasGroup));
            var panel = Make.Ui("Panel", go.transform);
            Make.Label("Text", panel.transform, "");
            return go;
        }
    
        /// <summary>The need icons over the interface (four slots).</summary>
        private static GameObject IconsManagerPrefab()
        {
            var go = CanvasPrefab("Icons Manager");
            var icons = new Image[4];
            // The images are named Icon 1 to Icon 4, and their order in the array matches the slot
            // order.
            for (var i = 0; i < icons.Length; i++) icons[i] = Make.Image("Icon " + (i + 1), go.transform);
            go.AddComponent<InterfaceIconsManager>().Set("_iconImages", icons);
            return go;
        }

        /// <summary>A speech box that follows a speaker (CreateDialogPopup).</summary>
        private static GameObject DialogCanvasPrefab()
        {
            var go = CanvasPrefab("Dialog Canvas", typeof(CanvasGroup));
            // The box has its own CanvasGroup, separate from the root's; DialogCanvas gets both,
            // as _canvas and _parentCanvas.
            var box = Make.Ui("Dialog", go.transform, typeof(UIFollow), typeof(CanvasGroup));
            var panel = Make.Ui("Text Panel", box.transform, typeof(VerticalLayoutGroup));
            // The message is a separate prefab, not a child of the canvas; DialogCanvas keeps it
            // as the template for each line.
            var message = Make.Prefab("Message", typeof(RectTransform), typeof(CanvasGroup), typeof(TMPro.TextMeshProUGUI));
            box.AddComponent<DialogCanvas>().Set("_textPanel", panel.GetComponent<VerticalLayoutGroup>())
                .Set("_textMessagePrefab", message).Set("_canvas", box.GetComponent<CanvasGroup>())
                .Set("_parentCanvas", go.GetComponent<CanvasGroup>());
            return go;
        }

        /// <summary>The passengers' results at a station: one entry per delivered passenger, found
        /// among the passengers' prefabs.</summary>
        private static GameObject PassangersResultPrefab()
        {
            var go = Make.Prefab("Passangers Result", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(CanvasGroup));
            var list = Make.Ui("Passangers", go.transform);
            var close = Make.Button("Close Results", go.transform, "Continue");
            var result = go.AddComponent<PassangersResultController>();
            // A persistent listener is stored with the button, unlike a runtime AddListener.
            close.onClick.AddPersistentListener(result, "CloseButtonPressed");

            // The reward is a standalone prefab kept in _rewardGO, not placed under any entry.
            var reward = Make.Prefab("Reward", typeof(RectTransform));
            var amount = Make.Ui("Amount", reward.transform);
            reward.AddComponent<PassangersResultReward>().Set("_rewardBG", Make.Image("Background", reward.transform))
                .Set("_itemIcon", Make.Image("Item", reward.transform)).Set("_amountPanel", amount)
                .Set("_symbol", Make.Label("Symbol", amount.transform, "")).Set("_amount", Make.Label("Value", amount.transform, ""))
                .Set("_bg_bgAcheived", Make.Sprite("Reward Achieved")).Set("_bg_bgUnacheived", Make.Sprite("Reward Unachieved"));

            var entry = Make.Prefab("Passanger Entry", typeof(RectTransform));
            entry.AddComponent<PassangersResultEntry>().Set("_photo", Make.Image("Photo", entry.transform))
                .Set("_name", Make.Label("Name", entry.transform, "")).Set("_profession", Make.Label("Profession", entry.transform, ""))
                .Set("_statusDead", Make.Label("Dead", entry.transform, "Dead").gameObject)
                .Set("_statusAlive", Make.Label("Alive", entry.transform, "Alive").gameObject)
                .Set("_rewardsPanel", Make.Ui("Rewards", entry.transform)).Set("_rewardGO", reward);

            result.Set("_passangersContainer", list.gameObject)
                .Set("_stationName", Make.Label("Station", go.transform, ""))
                .Set("_passangersAmount", Make.Label("Survived", go.transform, ""))
                .Set("_moneyAmount", Make.Label("Money", go.transform, ""))
                .Set("_passangerEntryGO", entry).Set("_closeButton", close).Set("_passangers", PassengerPrefabs.ToArray());
            return go;
        }

        /// <summary>The shop window: four rows (buy, sell) and the close button.</summary>
        private static GameObject ShopPrefab()
        {
            var go = Make.Prefab("Shop", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(CanvasGroup));
            var shop = go.AddComponent<ShopController>();
            var info = Make.Ui("Info", go.transform);
            // Only the close button is wired to the shop here; the buy and sell buttons get no
            // listener in this method.
            var close = Make.Button("Close Shop", go.transform, "Close", shop, "CloseButtonPressed");
            shop.Set("_shopTitle", Make.Label("Title", go.transform, "")).Set("_playerTotalMoney", Make.Label("Money", go.transform, ""))
                .Set("_infoPanel", info).Set("_infoPanelText", Make.Label("Info Text", info.transform, ""))
                .Set("_closeButton", close);
            // Four rows are numbered 1 to 4, and each gets its own Inventory panel, Sell Panel and
            // ShopItem.
            for (var i = 1; i <= 4; i++)
            {
                var row = Make.Ui("Shop Item " + i, go.transform);
                var inventory = Make.Panel("Inventory", row.transform);
                var sell = Make.Ui("Sell Panel", row.transform);
                // BuyButton and SellButton are public fields; everything else goes through Set,
                // and every row's exit button is the one shared close button.
                var item = row.AddComponent<ShopItem>();
                item.BuyButton = Make.Button("Buy " + i, row.transform, "Buy");
                item.SellButton = Make.Button("Sell " + i, sell.transform, "Sell");
                item.Set("_amountInShop", Make.Label("In Shop", row.transform, ""))
                    .Set("_amountInInventory", Make.Label("In Inventory", inventory.transform, ""))
                    .Set("_itemPrice", Make.Label("Price", row.transform, ""))
                    .Set("_leftIcon", Make.Image("Left Icon", row.transform)).Set("_rightIcon", Make.Image("Right Icon", row.transform))
                    .Set("_optionalInventoryInfo", inventory).Set("_optionalSellPanel", sell)
                    .Set("_optionalItemName", Make.Label("Name", row.transform, "")).Set("_exitButton", close);
                // Row i sits 100 units lower per step (row 1 at -100 down to row 4 at -400), so
                // the close button at -500 falls just below the last row.
                row.transform.localPosition = new Vector3(0f, -100f * i, 0f);
                // Within each row, Buy sits 100 units left and the Sell Panel 100 units right.
                item.BuyButton.transform.localPosition = new Vector3(-100f, 0f, 0f);
                sell.transform.localPosition = new Vector3(100f, 0f, 0f);
            }
            close.transform.localPosition = new Vector3(0f, -500f, 0f);
            return go;
        }
    }
}
