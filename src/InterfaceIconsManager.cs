/*
 * Shows up to four HUD status icons and merges the requests of several providers. AddIcon,
 * RemoveIcon and Clear edit a per-provider map from icon to blink flag and set _listUpdated.
 * StartSystem, launched from Start, polls every half second and flattens that map into one
 * icon-to-blink dictionary. When the result differs from what is shown, it fades the old images
 * out, assigns sprites from GameManager.Interface.References.Icons to the leading slots, fades
 * them in and restarts BlinkSystem. BlinkSystem pulses the alpha of the slots flagged in
 * _blinkIcons.
 */
using TeldaliaBox;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InterfaceIconsManager : MonoBehaviour
{
    /// <summary>
    /// Used to achieve blink effect
    /// </summary>
    readonly bool[] _blinkIcons = new bool[4];

    private bool _listUpdated;

    [SerializeField]
    private Image[] _iconImages;

    /// <summary>
    /// Keyed by provider, so Clear can drop one provider's icons without touching icons that other
    /// providers requested.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<MonoBehaviour, 
        System.Collections.Generic.Dictionary<Icon, bool>> _icons =
        new System.Collections.Generic.Dictionary<MonoBehaviour, 
            System.Collections.Generic.Dictionary<Icon, bool>>();

    /// <summary>
    /// Add the icon to the manager.
    /// </summary>
    /// <param name="provider">Who adds icon to this manager.</param>
    /// <param name="icon">Icon type.</param>
    public void AddIcon(MonoBehaviour provider, Icon icon, bool blink = false)
    {
        if (!_icons.ContainsKey(provider))
            _icons.Add(provider, new System.Collections.Generic.Dictionary<Icon, bool>());

        // Re-adding an icon only overwrites its blink flag, so a provider never holds duplicates.
        if (_icons[provider].ContainsKey(icon))
            _icons[provider][icon] = blink;
        else
            _icons[provider].Add(icon, blink);

        _listUpdated = true;
    }

    public void RemoveIcon(MonoBehaviour provider, Icon icon)
    {
        // An unknown provider is ignored. A provider whose inner map becomes empty stays as a key.
        if (!_icons.ContainsKey(provider)) return;

        _icons[provider].Remove(icon);
        _listUpdated = true;
    }

    public void Clear(MonoBehaviour provider)
    {
        _icons.Remove(provider);
        _listUpdated = true;
    }

    private void Start()
    {
        // Every slot starts fully transparent until the first list is shown.
        System.Array.ForEach(_iconImages, i => i.color = i.color.WithAlphaSetTo(0));
        StartCoroutine(StartSystem());
    }

    private IEnumerator StartSystem()
    {
        System.Collections.Generic.Dictionary<Icon, bool> icons = new System.Collections.Generic.Dictionary<Icon, bool>();

        while (gameObject != null)
        {
            // When several providers request the same icon, a blinking request wins. For example,
            // Hunger=true from one provider and Hunger=false from another merge to Hunger→true.
            if (_listUpdated)
            {
                // create new list from _icons, distincted
                var newList = _icons
                    .SelectMany(i => i.Value)
                    .Select(d => new
                    {
                        d.Key,
                        d.Value
                    })
                    .GroupBy(g => g.Key)
                    .Select(g => g.Any(e => e.Value) ? g.First(e => e.Value) : g.First())
                    .Distinct()
                    .ToDictionary(d => d.Key, v => v.Value);

                // get icons that wasn't updated
                var truelyUpdated = icons.Except(newList).ToArray().Length > 0 ||
                              newList.Except(icons).ToArray().Length > 0 ||
                              icons.Count != newList.Count;

                // Except on key/value pairs, together with the count check, detects added or
                // removed icons and changed blink flags. If nothing differs, the shown images are
                // left untouched.
                if (truelyUpdated)
                {
                    // update icons
                    icons = newList;

                    // fade out if have icons in use
                    StopCoroutine("BlinkSystem");
                    // Blinking stops first so it does not fight the fade. Only slots holding a
                    // sprite join the named group that is awaited next.
                    System.Array.ForEach(_iconImages,
                        f =>
                        {
                            if (f.sprite != null)
                                MyCoroutine.AsParallelGroup(MyUI.FadeImage(f, false, 0.5f), this, "IconsFadeOut");
                        });

                    yield return StartCoroutine(MyCoroutine.WaitGroupProcessed("IconsFadeOut"));

                    // Every slot is cleared so slots beyond the new count stay empty.
                    System.Array.ForEach(_iconImages, k =>
                    {
                        k.sprite = null;
                        k.color = Color.clear;
                    });

                    // At most four icons are shown; any extra merged icons are not displayed.
                    var length = icons.Count < 4 ? icons.Count : 4;
                    System.Array.ConvertAll(_blinkIcons, b => false);

                    // Slot order follows the dictionary's enumeration order. Icon.None maps to a
                    // null sprite, so its slot stays empty and skips the fade-in.
                    for (var i = 0; i < length; i++)
                    {
                        _iconImages[i].sprite =
                            GameManager.Interface.References.Icons[icons.ElementAt(i).Key];
                        _iconImages[i].color = Color.white;
                        _iconImages[i].SetNativeSize();
                        _blinkIcons[i] = icons.ElementAt(i).Value;
                    }

                    // postpone fade in till setting images settings
                    System.Array.ForEach(_iconImages,
                        l =>
                        {
                            if (l.sprite != null)
                                MyCoroutine.AsParallelGroup(MyUI.FadeImage(l, true, 0.5f), this, "IconsFadeIn");
                        });

                    yield return StartCoroutine(MyCoroutine.WaitGroupProcessed("IconsFadeIn"));

                    // Started by name so the StopCoroutine("BlinkSystem") call above can stop it.
                    StartCoroutine("BlinkSystem");
                }
            }


            // Poll interval; changes made between polls appear at most half a second later.
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Alternates alpha between 1 and 0 in half-second legs for blink-flagged slots that have a
    /// sprite, fading out first. elapsed/timeToFade can pass 1 on the last frame, but Mathf.Lerp
    /// clamps it. RGB is kept and only alpha changes.
    /// </summary>
    private IEnumerator BlinkSystem()
    {
        float timeToFade = 0.5f;
        float elapsed = 0;
        bool fadeTo = false;

        while (gameObject != null)
        {
            while (elapsed <= timeToFade)
            {
                elapsed += Time.deltaTime;

                for (var i = 0; i < _iconImages.Length; i++)
                {
                    if (!_blinkIcons[i] || _iconImages[i].sprite == null) continue;
                    Color def = _iconImages[i].color;
                    float from = fadeTo ? 0 : 1;
                    float to = fadeTo ? 1 : 0;

                    _iconImages[i].color = new Color(def.r, def.g, def.b, Mathf.Lerp(from, to, elapsed / timeToFade));
                }

                yield return null;
            }

            // Reverses direction after each leg, so a full blink cycle lasts about one second.
            fadeTo = !fadeTo;
            elapsed = 0;
            yield return null;
        }
    }
}
