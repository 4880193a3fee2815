/*
 * Builds the main menu scene in code: the menu, camera, event system and audio objects, then a
 * canvas holding the main button list, the settings page, the new-game warning popup, two start
 * logos and a black fader. Every button goes through MenuButton, so each one gets its label, click
 * sound and MainMenuButton. Once the objects exist, the MainMenu and MainMenuSettings private
 * fields are filled by reflection through Make.Set. Last comes a GameIntro with looping menu
 * music, an alarm clock source and the intro text.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Scene 0: the main menu (MainMenu, MainMenuSettings and the GameIntro that carries the menu
    /// music into the first scenes), as the scene file would hold it.
    /// </summary>
    public static class MainMenuScene
    {
        public static void Build()
        {
            var menu = Make.Add<MainMenu>("Main Menu");
            var camera = Make.Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            // Clicks on the canvas need this event system with its input module to reach the
            // buttons.
            var events = Make.Go("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));
            // The buttons' clicks play through the scene's own AudioManager (GameManager.Audio).
            Make.Add<AudioManager>("Audio");

            var canvas = Make.Ui("Canvas", null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster)).transform;
            var background = Make.Ui("Background", canvas).AddComponent<Image>();
            var logo = Make.Ui("Logo", canvas).AddComponent<Image>();

            var menuItems = Make.Ui("Menu", canvas).AddComponent<CanvasGroup>();
            // MainMenuSettings sits on the same object as the menu's CanvasGroup, which it also
            // receives as _menuCanvas.
            var settings = menuItems.gameObject.AddComponent<MainMenuSettings>();
            var list = Make.Ui("Menu Items", menuItems.transform).transform;
            var continueButton = MenuButton("Continue", list);
            // A non-null argument stores the listener with that fixed value, so this click calls
            // LoadScene(1); Quit, with no argument, stores a listener without one.
            var newGame = MenuButton("New Game", list, menu, "LoadScene", 1);
            // Settings and Back call the same OnToggleSettings method, with true here and false on
            // Back.
            var settingsButton = MenuButton("Settings", list, settings, "OnToggleSettings", true);
            MenuButton("Quit", list, menu, "ExitApplication");
            var testAch = MenuButton("Test Achievement", list);
            var clearAch = MenuButton("Clear Achievements", list);

            var settingsList = Make.Ui("Settings Items", menuItems.transform).transform;
            // Left calls OnChangeVolume(-0.1) and right calls OnChangeVolume(0.1) while the row is
            // selected.
            var volume = Make.SideSwitch(MenuButton("Volume", settingsList), settings, "OnChangeVolume", -0.1f, 0.1f);
            var volumeText = Make.Label("Volume Value", settingsList, "");
            Make.SideSwitch(MenuButton("Language", settingsList), settings, "OnChangeLanguage", -1, 1);
            var resolution = Make.SideSwitch(MenuButton("Resolution", settingsList), settings, "OnResolutionToggle", -1, 1);
            var resolutionText = Make.Label("Resolution Value", settingsList, "");
            var apply = MenuButton("Apply", settingsList, settings, "OnApplyResolution");
            MenuButton("Fullscreen", settingsList, settings, "OnFullscreenToggle");
            var fullscreenText = Make.Label("Fullscreen Value", settingsList, "");
            var back = MenuButton("Back", settingsList, settings, "OnToggleSettings", false);
            // This must run after every child has been added. Each child i is placed at y = -40·i,
            // value labels included, so in the settings list Back, the ninth child, lands at y =
            // -320.
            Make.Column(list);
            Make.Column(settingsList);
            // This runs after the settings buttons exist, because it looks them up by name.
            LocalizeSettings(settingsList);

            var popup = Make.Ui("New Game Warning", canvas).AddComponent<CanvasGroup>();
            Make.Label("Warning", popup.transform, "Start a new game? The saved game will be lost.");
            var ok = MenuButton("OK", popup.transform);
            var cancel = MenuButton("Cancel", popup.transform);
            // The popup buttons are placed by hand at x = ±100 instead of by Column.
            ok.transform.localPosition = new Vector3(-100f, 200f, 0f);
            cancel.transform.localPosition = new Vector3(100f, 200f, 0f);

            var logo1 = Make.Ui("Start Logo 1", canvas).AddComponent<Image>();
            var logo2 = Make.Ui("Start Logo 2", canvas).AddComponent<Image>();
            var fader = Make.Ui("Fader", canvas, typeof(Image)).AddComponent<CanvasGroup>();
            fader.GetComponent<Image>().color = Color.black;

            menu.Settings = Assets.Settings;
            // Each Set needs the named field on the type or one of its bases, or it throws
            // MissingFieldException, so these strings must match the fields exactly.
            menu.Set("_continueButton", continueButton).Set("_testAch", testAch).Set("_clearAch", clearAch)
                .Set("_savegameWarningPopup", popup).Set("_savegameWarningPopupOk", ok).Set("_savegameWarningPopupCancel", cancel)
                .Set("_fader", fader).Set("_backgroundImage", background).Set("_logo", logo).Set("_menuItems", menuItems)
                .Set("_logoBrareZa", logo1).Set("_logoVeltaTo", logo2);
            settings.Set("_menuItems", list.gameObject).Set("_settingsItems", settingsList.gameObject).Set("_menuCanvas", menuItems)
                .Set("_currentVolumeText", volumeText).Set("_applyResolutionButton", apply).Set("_resolutionButton", resolution)
                .Set("_viewedResolutionText", resolutionText).Set("_fullscreenStateText", fullscreenText)
                .Set("_continueButton", continueButton).Set("_newGameBitton", newGame)
                .Set("_selectInSettings", volume).Set("_selectAfterSettings", settingsButton).Set("_hideOnMac", new GameObject[0]);

            var intro = Make.Add<GameIntro>("Game Intro");
            var year = Make.Ui("Intro Text", canvas).AddComponent<CanvasGroup>();
            Make.Label("Year", year.transform, "Year 2044");
            var music = Make.Add<AudioSource>("Main Menu Music", intro.transform);
            music.clip = AudioClip.Create("Main Menu Theme", 120f);
            music.loop = true;
            // The menu's music plays on when the listener is paused (a game left from its pause
            // menu keeps AudioListener.pause set).
            music.ignoreListenerPause = true;
            music.Play();
            var alarm = Make.Add<AudioSource>("Alarm Clock", intro.transform);
            alarm.clip = AudioClip.Create("Alarm Clock", 3f);
            alarm.loop = true;
            intro.Set("_introText", year).Set("_mainMenuMusic", music).Set("_alarmClockSound", alarm);
            // The intro text is made under the canvas and then moved under the intro object,
            // keeping its local values.
            year.transform.SetParent(intro.transform, false);
        }

        /// <summary>The settings page's labels carry their terms, so that they follow the
        /// language.</summary>
        private static void LocalizeSettings(Transform settingsList)
        {
            foreach (var name in new[] { "Volume", "Language", "Resolution", "Fullscreen", "Back" })
            {
                // Find matches exact names, so the "… Value" labels are skipped. GetChild(0) is
                // the "Text" label that Make.Button adds first, which gives terms such as
                // "Main/Volume".
                settingsList.Find(name).GetChild(0).gameObject.AddComponent<Localize>().Term = "Main/" + name;
            }
        }

        private static Button MenuButton(string name, Transform parent, Object target = null, string method = null, object argument = null)
        {
            // The name doubles as the button's label text.
            var button = Make.Button(name, parent, name, target, method, argument);
            // The text elements are gathered now, while the label is the button's only child.
            button.gameObject.AddComponent<MainMenuButton>().Set("_button", button)
                .Set("_buttonImage", button.GetComponent<Image>())
                .Set("_textElements", button.GetComponentsInChildren<TMPro.TextMeshProUGUI>());
            button.gameObject.AddComponent<ButtonSoundCaster>().OnClick = Assets.Click;
            return button;
        }
    }
}
