/*
 * One row of the shop popup shows a single shop entry. ShowItem copies the entry's data, adds the
 * Buy and Sell click listeners, and toggles the panels used for unique entries. UpdateUI redraws
 * the counts and enables the buttons. Clicks go through ShopPopup.ItemUpdated and then adjust the
 * row's own stock copy. When a button is selected or the pointer enters the row, the entry's
 * header term is pushed to the popup's info panel. Each ShowItem must be paired with HideItem,
 * because listeners are added on every show.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler
{
    public Button ExitButton
    {
        get
        {
            return _exitButton;
        }
    }

    public ItemType ItemType { get; private set; }

    public int Price { get; private set; }

    [SerializeField]
    [MustBeAssigned]
    private TextMeshProUGUI _amountInShop;

    [SerializeField]
    [MustBeAssigned]
    private TextMeshProUGUI _amountInInventory;

    [SerializeField]
    [MustBeAssigned]
    private TextMeshProUGUI _itemPrice;

    [SerializeField]
    [MustBeAssigned]
    private Image _leftIcon;

    [SerializeField]
    [MustBeAssigned]
    private Image _rightIcon;

    [SerializeField]
    [MustBeAssigned]
    private CanvasGroup _optionalInventoryInfo;

    [SerializeField]
    [MustBeAssigned]
    private GameObject _optionalSellPanel;

    [SerializeField]
    [MustBeAssigned]
    private TextMeshProUGUI _optionalItemName;

    [SerializeField]
    [MustBeAssigned]
    private Button _exitButton;

    [MustBeAssigned]
    public Button BuyButton;

    [MustBeAssigned]
    public Button SellButton;

    /// <summary>
    /// The row's own copy of the shop stock, kept in step with the controller's change to the
    /// entry.
    /// </summary>
    private int _amount;

    private Sprite _sprite;

    private string _headerTerm;

    private void Awake()
    {
        // Triggers added at runtime let keyboard or gamepad selection show the header, as pointer
        // hover does.
        var buyTrigger = BuyButton.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
        MyUI.OnEvent(buyTrigger, UnityEngine.EventSystems.EventTriggerType.Select, data => ShowItemHeader());

        var sellTrigger = SellButton.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
        MyUI.OnEvent(sellTrigger, UnityEngine.EventSystems.EventTriggerType.Select, data => ShowItemHeader());
    }

    public void ShowItem(ShopEntry entry)
    {
        ItemType = entry.Type;
        _amount = entry.Amount;
        Price = entry.Cost;
        _sprite = entry.Sprite;
        _headerTerm = entry.HeaderTextTerm;

        gameObject.SetActive(true);
        BuyButton.onClick.AddListener(BuyClicked);
        SellButton.onClick.AddListener(SellClicked);

        // Unique entries hide the inventory info and sell panel and show the item name instead.
        _optionalInventoryInfo.gameObject.SetActive(!entry.Unique);
        _optionalSellPanel.SetActive(!entry.Unique);
        _optionalItemName.gameObject.SetActive(entry.Unique);
        _optionalItemName.text = Item.AsLocalizedString(entry.Type).ToUpper();

        UpdateUI();
    }

    public void HideItem()
    {
        gameObject.SetActive(false);
        BuyButton.onClick.RemoveAllListeners();
        SellButton.onClick.RemoveAllListeners();
    }

    public void UpdateUI()
    {
        int amountInInventory = GameManager.Items.Have(ItemType);

        _amountInShop.text = _amount.ToString();
        _amountInInventory.text = amountInInventory.ToString();
        _itemPrice.text = Price.ToString();

        _leftIcon.sprite = _sprite;
        _rightIcon.sprite = _sprite;

        // Buy needs stock and enough cached money: at price 25 with 20 money it is disabled. Sell
        // needs at least one in the inventory.
        BuyButton.interactable = _amount > 0 && GameManager.Interface.ShopPopup.MoneyAmount >= Price;
        SellButton.interactable = amountInInventory > 0;
    }

    private void BuyClicked()
    {
        // Money is not checked here, only through Buy's interactable state.
        if (_amount <= 0)
        {
            return;
        }

        // ItemUpdated already refreshes every row with the old _amount, so this row is redrawn
        // again after the decrement.
        GameManager.Interface.ShopPopup.ItemUpdated(1, this);
        _amount--;
        UpdateUI();
    }

    private void SellClicked()
    {
        if (GameManager.Items.Have(ItemType) <= 0)
        {
            return;
        }

        GameManager.Interface.ShopPopup.ItemUpdated(-1, this);
        // Selling returns the item to the shop's stock by one.
        _amount++;
        UpdateUI();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowItemHeader();
    }

    public void ShowItemHeader()
    {
        GameManager.Interface.ShopPopup.UpdateInfoText(_headerTerm);
    }
}
