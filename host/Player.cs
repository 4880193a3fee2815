using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The engine player: registers the build list, loads scene 0 and runs the commands
    /// `wait N`, `press KEY`, `hold KEY N`, `mouse X Y`, `click NAME`, `show` and `quit`.
    /// </summary>
    public sealed class Player
    {
        private readonly TextWriter _out;

        public Player(TextWriter output)
        {
            _out = output;
        }

        public bool Quit
        {
            get { return PlayerLoop.QuitRequested; }
        }

        public void Start()
        {
            PlayerLoop.Reset();
            BuildList.Register();
            SceneManager.LoadNow(0);
        }

        public void Execute(string line)
        {
            var parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return;
            switch (parts[0])
            {
                case "wait":
                    PlayerLoop.RunFrames(int.Parse(parts[1]));
                    break;
                case "press":
                    Input.PressKey(Key(parts[1]), true);
                    PlayerLoop.RunFrame();
                    break;
                case "hold":
                    Input.PressKey(Key(parts[1]), false);
                    PlayerLoop.RunFrames(int.Parse(parts[2]));
                    Input.ReleaseKey(Key(parts[1]));
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(float.Parse(parts[1]), float.Parse(parts[2]), 0f);
                    break;
                case "click":
                    Click(string.Join(" ", parts.Skip(1)));
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    _out.WriteLine("unknown command: " + line);
                    break;
            }
        }

        private static KeyCode Key(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        /// <summary>A left click on the active button or toggle of that name: the pointer goes
        /// down (selecting it), then clicks, as the input module does; then a frame runs.</summary>
        private void Click(string name)
        {
            var target = Object.FindObjectsOfType<Selectable>()
                .FirstOrDefault(s => s.name == name && (s is Button || s is Toggle));
            if (target == null)
            {
                _out.WriteLine("click: no active button named " + name);
                return;
            }
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerClickHandler);
            PlayerLoop.RunFrame();
        }

        /// <summary>The screen's stand-in: the scene, then every visible panel (a canvas group
        /// with some alpha), button and text, indented by depth.</summary>
        private void Show()
        {
            _out.WriteLine("== scene " + SceneManager.GetActiveScene().buildIndex + " \"" + SceneManager.GetActiveScene().name + "\"");
            foreach (var go in GameObject.FindObjectsOfType<Transform>().Select(t => t.gameObject))
            {
                if (!Visible(go)) continue;
                var depth = 0;
                for (var t = go.transform.parent; t != null; t = t.parent) depth++;
                var indent = new string(' ', depth * 2);
                var group = go.GetComponent<CanvasGroup>();
                if (group != null) _out.WriteLine(indent + "[panel] " + go.name);
                var selectable = go.GetComponent<Selectable>();
                if (selectable is Button || selectable is Toggle)
                {
                    var state = selectable.IsInteractable() ? "" : " (disabled)";
                    if (selectable is Toggle toggle) state += toggle.isOn ? " [x]" : " [ ]";
                    _out.WriteLine(indent + "[button] " + go.name + state);
                }
                var text = go.GetComponent<Text>()?.text ?? go.GetComponent<TMPro.TMP_Text>()?.text;
                if (!string.IsNullOrEmpty(text)) _out.WriteLine(indent + "\"" + text + "\"");
            }
        }

        /// <summary>Shown: active, not faded out by a canvas group, and not a fully transparent
        /// graphic.</summary>
        private static bool Visible(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && group.alpha <= 0.01f) return false;
            }
            var graphic = go.GetComponent<Graphic>();
            return graphic == null || graphic.color.a > 0.01f;
        }
    }
}
