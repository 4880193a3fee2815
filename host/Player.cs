using System;
using System.Globalization;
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
    /// `wait N`, `press KEY`, `hold KEY N` (KEY a key, or a control's name: the pointer held on
    /// it), `mouse X Y`, `click NAME`, `show` and `quit`.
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
                    var held = string.Join(" ", parts.Skip(1).Take(parts.Length - 2));
                    var frames = int.Parse(parts[parts.Length - 1]);
                    if (Enum.TryParse(held, true, out KeyCode key) && !held.Contains(" "))
                    {
                        Input.PressKey(key, false);
                        PlayerLoop.RunFrames(frames);
                        Input.ReleaseKey(key);
                    }
                    else Click(held, frames);
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(float.Parse(parts[1]), float.Parse(parts[2]), 0f);
                    break;
                case "click":
                    Click(string.Join(" ", parts.Skip(1)), 0);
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

        /// <summary>A left click on the active control (any Selectable) of that name: the pointer
        /// goes down (selecting it), stays down for the given frames (a press and hold), goes up
        /// and clicks, as the input module does; then a frame runs.</summary>
        private void Click(string name, int frames)
        {
            var target = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(s => s.name == name);
            if (target == null)
            {
                _out.WriteLine("click: no active control named " + name);
                return;
            }
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerDownHandler);
            PlayerLoop.RunFrames(frames);
            ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerClickHandler);
            PlayerLoop.RunFrame();
        }

        /// <summary>The screen's and the speakers' stand-in: the scene; what a player would see
        /// of the interface: panels (canvas groups), buttons, toggles and sliders ("&gt;" marks
        /// the selected one), gauges (filled images) and texts, indented by depth (what a
        /// faded-out canvas group holds is not shown); the sprites in the camera's view with their
        /// position (and the animation state playing); the sounds playing with
        /// the volume heard.</summary>
        private void Show()
        {
            var scene = SceneManager.GetActiveScene();
            _out.WriteLine("== scene " + scene.buildIndex + " \"" + scene.name + "\"");
            var selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
            _out.WriteLine("selected: " + (selected == null ? "none" : selected.name));
            foreach (var go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
            {
                if (FadedOut(go)) continue;
                var depth = 0;
                for (var t = go.transform.parent; t != null; t = t.parent) depth++;
                var indent = new string(' ', depth * 2);
                if (go.GetComponent<CanvasGroup>() != null) _out.WriteLine(indent + "[panel] " + go.name);
                var selectable = go.GetComponent<Selectable>();
                if (selectable != null)
                {
                    var state = selectable.IsInteractable() ? "" : " (disabled)";
                    if (selectable is Toggle toggle) state += toggle.isOn ? " [x]" : " [ ]";
                    if (selectable is Slider slider) state += " " + Mathf.RoundToInt(slider.normalizedValue * 100f) + "%";
                    _out.WriteLine(indent + (go == selected ? "> " : "") + (selectable is Slider ? "[slider] " : "[button] ") + go.name + state);
                }
                var graphic = go.GetComponent<Graphic>();
                if (graphic is Image gauge && gauge.type == Image.Type.Filled && gauge.color.a > 0.01f)
                {
                    _out.WriteLine(indent + "[gauge] " + go.name + " " + Mathf.RoundToInt(gauge.fillAmount * 100f) + "%");
                }
                var text = (graphic as Text)?.text ?? (graphic as TMPro.TMP_Text)?.text;
                if (!string.IsNullOrEmpty(text) && graphic.color.a > 0.01f) _out.WriteLine(indent + "\"" + text + "\"");
            }
            var camera = Camera.main;
            foreach (var sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
            {
                if (!sprite.enabled || sprite.sprite == null || sprite.color.a <= 0.01f || camera == null) continue;
                var view = camera.WorldToViewportPoint(sprite.transform.position);
                if (view.x < 0f || view.x > 1f || view.y < 0f || view.y > 1f) continue;
                var p = sprite.transform.position;
                _out.WriteLine("[sprite] " + sprite.name + " at " + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.0", CultureInfo.InvariantCulture) + State(sprite.GetComponent<Animator>()));
            }
            foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            {
                if (!source.isPlaying || !source.enabled || source.clip == null) continue;
                var volume = source.mute || (AudioListener.pause && !source.ignoreListenerPause) ? 0f : source.volume * AudioListener.volume;
                _out.WriteLine("[sound] " + source.clip.name + (source.loop ? " (loop)" : "") + " volume " + volume.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>The state that an animated sprite plays (its placeholder art's
        /// animation).</summary>
        private static string State(Animator animator)
        {
            var hash = animator == null ? 0 : animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
            var state = animator?.runtimeAnimatorController?.States.Find(s => Animator.StringToHash(s.Name) == hash);
            return state == null ? "" : " (" + state.Name + ")";
        }

        private static bool FadedOut(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && group.alpha <= 0.01f) return true;
            }
            return false;
        }
    }
}
