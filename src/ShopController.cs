/*
 * The shop popup fills a pool of ShopItem rows from a Shop's entries, shows the player's money and
 * the shop title, then builds gamepad navigation one frame later. Rows report each buy or sell to
 * ItemUpdated. That method changes the shop stock, the inventory and the money, refreshes every
 * row, and rebuilds navigation. HidePanel resets all rows and clears the UI selection. Awake
 * collects the rows and hides the panel, so the pool is known before the first Show.
 */
using System;
using System.Collections;
using TeldaliaBox;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    [SerializeField]
    [MustBeAssigned]
    private TextMeshProUGUI _shopTitle;

    [SerializeField]
    [MustBeAssigned]
    private TextMeshProUGUI _playerTotalMoney;

    [SerializeField]
    [MustBeAssigned]
    private GameObject _infoPanel;

    [SerializeField]
    [MustBeAssigned]
    private TextMeshProUGUI _infoPanelText;

    [SerializeField]
    [MustBeAssigned]
    private Button _closeButton;

    private ShopItem[] _items;

    private Shop _currentShop;

    /// <summary>
    /// Index of the next free row; SetItem advances it while Show fills the rows.
    /// </summary>
    private int _currentItem;

    public int MoneyAmount { get; private set; }

    private void Awake()
    {
        // Inactive children are included because rows stay hidden until a shop uses them.
        _items = GetComponentsInChildren<ShopItem>(true);
        HidePanel();
    }

    public void Show(Shop shop)
    {
        _currentShop = shop;
        UpdateMoney();

        foreach (ShopEntry item in shop.Items)
        {
            // Entries of type None use no row, so the filled rows stay packed from the top.
            if (item.Type == ItemType.None)
            {
                continue;
            }

            SetItem(item);
        }

        // The header comes from the first entry even if that entry is of type None, so a shop
        // needs at least one entry.
        UpdateInfoText(shop.Items[0].HeaderTextTerm);

        _shopTitle.text = ScriptLocalization.Get(shop.ShopName).ToUpper();
        gameObject.SetActive(true);
        // Reset after filling, so the next Show starts again from row 0.
        _currentItem = 0;

        StartCoroutine(UpdateNavigation(true));
    }

    public void UpdateInfoText(string textTerm)
    {
        bool shouldDisplay = !string.IsNullOrEmpty(textTerm);
        _infoPanel.SetActive(shouldDisplay);
        _infoPanelText.text = shouldDisplay ? ScriptLocalization.Get(textTerm).ToUpper() : string.Empty;
    }

    /// <summary>
    /// A positive amount means buying from the shop and a negative one means selling. Buying 1 at
    /// price 25 lowers that entry's stock by 1, adds 1 to the inventory and subtracts 25 money;
    /// selling (-1) does the reverse. Only the first entry of that item type is adjusted.
    /// </summary>
    public void ItemUpdated(int amount, ShopItem item)
    {
        for (int i = 0; i < _currentShop.Items.Length; i++)
        {
            if (_currentShop.Items[i].Type == item.ItemType)
            {
                _currentShop.Items[i].Amount -= amount;
                break;
            }
        }

        GameManager.Items.AddItem(item.ItemType, amount);
        GameManager.Items.AddItem(ItemType.Money, item.Price * -amount);

        // Money must be cached before the rows refresh, because each row reads MoneyAmount to
        // decide whether Buy is enabled.
        UpdateMoney();

        // Every row is refreshed, not only the one clicked, because a money change can enable or
        // disable Buy on any row.
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].UpdateUI();
        }

        // Navigation is rebuilt because the buttons' interactable states may have changed; passing
        // false leaves the current selection alone.
        StartCoroutine(UpdateNavigation(false));
        _currentShop.CheckPurchased();
    }

    private IEnumerator UpdateNavigation(bool initial)
    {
        // Deferred by one frame, so all reads below see the rows after the caller's activation and
        // UpdateUI calls.
        yield return null;

        //clear
        int lastItemIndex = -1;
        // Every Buy and Sell button first goes back to default automatic navigation, which undoes
        // explicit links built for an earlier last row.
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].BuyButton.navigation = Navigation.defaultNavigation;
            _items[i].SellButton.navigation = Navigation.defaultNavigation;

            if (_items[i].gameObject.activeInHierarchy)
            {
                lastItemIndex = i;
            }
        }

        // With no active rows, navigation stays at the defaults and nothing is selected.
        if (lastItemIndex < 0)
        {
            yield break;
        }

        ShopItem lastItem = _items[lastItemIndex];
        Button firstBuy = null;
        Button firstSell = null;

        // Walks from the last active row upward, so firstBuy and firstSell end up being the
        // bottommost interactable buttons, the nearest to Exit.
        for (int i = lastItemIndex; i >= 0; i--)
        {
            if (!_items[i].gameObject.activeInHierarchy)
            {
                continue;
            }

            if (firstBuy == null && _items[i].BuyButton.interactable)
            {
                firstBuy = _items[i].BuyButton;
            }

            if (firstSell == null && _items[i].SellButton.interactable)
            {
                firstSell = _items[i].SellButton;
            }
        }

        // On the last row, when both buttons work, left and right wrap between them. Up keeps the
        // neighbour found by automatic lookup, captured here before explicit mode takes effect.
        if (lastItem.BuyButton.interactable && lastItem.SellButton.interactable)
        {
            var explicitNav = Navigation.defaultNavigation;
            explicitNav.mode = Navigation.Mode.Explicit;

            var buyNav = explicitNav;
            buyNav.selectOnRight = lastItem.SellButton;
            buyNav.selectOnLeft = lastItem.SellButton;
            buyNav.selectOnUp = lastItem.BuyButton.FindSelectableOnUp();
            lastItem.BuyButton.navigation = buyNav;

            var sellNav = explicitNav;
            sellNav.selectOnLeft = lastItem.BuyButton;
            sellNav.selectOnRight = lastItem.BuyButton;
            sellNav.selectOnUp = lastItem.SellButton.FindSelectableOnUp();
            lastItem.SellButton.navigation = sellNav;
        }

        // Down from the last row leads to that row's Exit button; only the last row's Exit is
        // wired.
        if (lastItem.BuyButton.interactable)
        {
            Navigation buyNav = lastItem.BuyButton.navigation;
            buyNav.selectOnDown = lastItem.ExitButton;
            lastItem.BuyButton.navigation = buyNav;
        }

        if (lastItem.SellButton.interactable)
        {
            Navigation sellNav = lastItem.SellButton.navigation;
            sellNav.selectOnDown = lastItem.ExitButton;
            lastItem.SellButton.navigation = sellNav;
        }

        Navigation exitNav = lastItem.ExitButton.navigation;
        exitNav.mode = Navigation.Mode.Explicit;
        // Up from Exit prefers the Buy candidate. A null left or right target means that direction
        // goes nowhere.
        exitNav.selectOnUp = firstBuy ?? firstSell;
        exitNav.selectOnRight = firstSell;
        exitNav.selectOnLeft = firstBuy;
        lastItem.ExitButton.navigation = exitNav;

        // The first selection is the bottom Buy, then the bottom Sell, then Exit; it is made only
        // when the shop opens.
        var toSelect = firstBuy != null ? firstBuy.gameObject : firstSell != null ? firstSell.gameObject : lastItem.ExitButton.gameObject;
        if (initial)
        {
            MyCoroutine.DelayedUiSelection(this, toSelect);
        }
    }

    public void CloseButtonPressed()
    {
        // Only sets a flag on the shop; the panel is not hidden here.
        _currentShop.ToClose = true;
    }

    public void HidePanel()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            // HideItem removes the click listeners, so the next ShowItem does not stack a second
            // copy of them.
            _items[i].HideItem();
        }

        gameObject.SetActive(false);
        _currentShop = null;

        EventSystem.current.SetSelectedGameObject(null);
    }
    
    private void SetItem(ShopEntry entry)
    {
        // Needs at least as many rows as non-None entries; this array access has no bounds check.
        _items[_currentItem].ShowItem(entry);
        _currentItem++;
    }

    private void UpdateMoney()
    {
        // Cached for the rows' Buy checks as well as for display.
        MoneyAmount = GameManager.Items.Have(ItemType.Money);
        _playerTotalMoney.text = MoneyAmount.ToString();
    }
}
