/*
 * Shows one status icon above its owner through a child SpriteRenderer, fading it in and out, and
 * mirrors icon changes to the interface's IconsManager. Two slots are kept, the current icon and
 * the one it displaced, so removing the current icon falls back to the previous one. Each change
 * stops the running controller coroutine and starts a new one, which fades out whatever is
 * visible, swaps in the sprite for the current icon and fades it in. DisableSystem stops further
 * display and clears this owner's icons from the interface.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IconsSystem : MonoBehaviour
{
    private SpriteRenderer _iconRenderer;

    private Coroutine _iconsController;

    private bool _disabled;
    private bool _faded;

    /// <summary>
    /// Each pair holds an icon and its blink flag; Icon.None marks an empty slot.
    /// </summary>
    private KeyValuePair<Icon, bool> _currentIcon = new KeyValuePair<Icon, bool>(Icon.None, false);
    private KeyValuePair<Icon, bool> _latestIcon = new KeyValuePair<Icon, bool>(Icon.None, false);

    private void Awake()
    {
        var go = new GameObject("Icon Placeholder");
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
        // Placed one unit above the owner; it starts transparent with _faded set, so the first
        // controller run skips the fade-out.
        go.transform.Translate(0f, 1f, 0f);

        _iconRenderer = go.AddComponent<SpriteRenderer>();
        _iconRenderer.color = Color.clear;
        _faded = true;

        var sr = GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            // Uses the owner's sorting layer and order so the icon is drawn in the same layer as
            // the owner.
            _iconRenderer.sortingOrder = sr.sortingOrder;
            _iconRenderer.sortingLayerName = sr.sortingLayerName;
        }
    }

    public void DisableSystem()
    {
        _disabled = true;
        _iconRenderer.sprite = null;
        GameManager.Interface.IconsManager.Clear(this);
    }
    
    public void SetIcon(Icon icon, bool blink = false, bool toInterface = true)
    {
        if (icon == Icon.None)
            return;

        // Setting the shown icon again only updates its blink flag, with no restart and no call to
        // the interface.
        if (_currentIcon.Key == icon)
        {
            _currentIcon = new KeyValuePair<Icon, bool>(icon, blink);
            return;
        }

        // An icon held as the fallback keeps its place in the background; only its flag is
        // updated.
        if (_latestIcon.Key == icon)
        {
            _latestIcon = new KeyValuePair<Icon, bool>(icon, blink);
            return;
        }

        if (_currentIcon.Key != icon)
        {
            // Started and stopped through _iconsController, as RemoveIcon does, so either can stop
            // the other's controller.
            if (_iconsController != null) StopCoroutine(_iconsController);
            // The displaced icon becomes the fallback, and whatever the fallback held before is
            // dropped.
            _latestIcon = _currentIcon;

            _currentIcon = new KeyValuePair<Icon, bool>(icon, blink);
            _iconsController = StartCoroutine(IconsController());
        }

        if (toInterface)
            GameManager.Interface.IconsManager.AddIcon(this, icon, blink);
    }

    public void RemoveIcon(Icon icon)
    {
        if (icon == Icon.None)
            return;
        
        if (_latestIcon.Key == icon)
        {
            _latestIcon = new KeyValuePair<Icon, bool>(Icon.None, false);
        }

        // Example: current A and fallback B; removing A makes B current and restarts the
        // controller, while B also stays in the fallback slot.
        if (_currentIcon.Key == icon)
        {
            if (_iconsController != null)
            {
                StopCoroutine(_iconsController);
                _iconsController = null;
            }

            // With an empty fallback the current slot becomes None, and the controller only fades
            // the old icon out.
            _currentIcon = _latestIcon;
            _iconsController = StartCoroutine(IconsController());
        }

        // The interface is told even when this system did not hold the icon.
        GameManager.Interface.IconsManager.RemoveIcon(this, icon);
    }

    private IEnumerator IconsController()
    {
        if (_disabled)
            yield break;
        
        // The fade-out runs only if something may be visible, and the sprite is cleared once it is
        // transparent.
        if (_iconRenderer.sprite != null || !_faded)
        {
            yield return StartCoroutine(Fade(false));
            _iconRenderer.sprite = null;
        }

        if (_currentIcon.Key == Icon.None)
            yield break;

        _iconRenderer.sprite = GameManager.Interface.References.Icons[_currentIcon.Key];
        
        yield return StartCoroutine(Fade(true));
    }
    
    /// <summary>
    /// Fades over 0.2 seconds from whatever colour the renderer has now, so a fade started mid-way
    /// continues from that partial colour; twoWay fades back afterwards.
    /// </summary>
    private IEnumerator Fade(bool fadeIn, bool twoWay = false)
    {
        const float time = 0.2f;
        var init = _iconRenderer.color;
        var to = fadeIn ? Color.white : Color.clear;

        float elapsed = 0;

        while (elapsed <= time)
        {
            elapsed += Time.deltaTime;
            _iconRenderer.color = Color.Lerp(init, to, elapsed / time);
            yield return null;
        }

        _iconRenderer.color = to;
        // Records whether the icon is now fully transparent, which the next controller run checks.
        _faded = !fadeIn;

        if (twoWay)
            yield return StartCoroutine(Fade(!fadeIn));
    }
}
