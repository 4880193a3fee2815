/*
 * Drives a crafting screen with two pages: a list of recipe buttons and a detail page for the
 * chosen recipe. Picking a recipe switches to the detail page, fills in up to three ingredient
 * rows coloured by whether the inventory holds enough, and enables the craft button only when
 * every used ingredient is available. Submitting the craft button crafts once. Pressing it down
 * starts a loop that keeps crafting, with a shrinking delay, until the button is released or the
 * ingredients run out. While the detail page is open, closing the console is locked; a close
 * input, a back click or any console page change returns to the recipe list.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityQuery;

public class TrainConsoleCraft : MonoBehaviour {

    [Space]
    [SerializeField]
    private CanvasGroup _itemSelectionPage = null;
    [SerializeField]
    private CanvasGroup _craftPage = null;

    [Space]
    [SerializeField]
    private Image _itemPreview = null;
    [SerializeField]
    [FormerlySerializedAs("_amountPerCraft")]
    private TMPro.TextMeshProUGUI _amountInInventoryText = null;
    /// <summary>
    /// These three label arrays are indexed together by ingredient slot, and UpdateCraftPageValues
    /// always writes slots 0 to 2, so each array needs at least three entries.
    /// </summary>
    [SerializeField]
    private TMPro.TextMeshProUGUI[] _ingradientNames = null;
    [SerializeField]
    private TMPro.TextMeshProUGUI[] _ingradientRequiredAmounts = null;
    [SerializeField]
    private TMPro.TextMeshProUGUI[] _ingradientsInInventory = null;

    [Space]
    [SerializeField]
    private Button _craftButton = null;
    [SerializeField]
    private Image _craftButtonMarkImage = null;
    [SerializeField]
    private TMPro.TextMeshProUGUI _craftButtonText = null;

    [Space]
    [SerializeField]
    private Color _textVelid;
    [SerializeField]
    private Color _textInvalid;

    [Space]
    [SerializeField]
    private Button[] _buttons = null;

    [Space]
    [SerializeField]
    [Separator("Craft Recepies")]
    private TrainConsoleCraftItem[] _recepies = null;

    /// <summary>
    /// First wait between repeated crafts while the button is held; each round cuts it by a sixth,
    /// down to _craftMinDelay. With 3 and 1 the waits go 2.5, 2.08, 1.74, and so on, until they
    /// reach 1; with both at 2 the wait stays 2.
    /// </summary>
    [SerializeField]
    private float _craftDelay = 2f;
    [SerializeField]
    private float _craftMinDelay = 2f;

    private TrainConsolePanel _console;
    /// <summary>
    /// -1 means no recipe has been picked yet; OnCraftButton rejects any index outside _recepies.
    /// </summary>
    private int _selectedItemIndex = -1;
    private Coroutine _buttonPressedCoroutine;
    private Coroutine _whileNotMainPageCoroutine;

    private void Awake() {
        _console = GetComponentInParent<TrainConsolePanel>();
        _console.PageChanged += SetDefaultPage;
    }

    private void Start() {
        for (int i = 0; i < _recepies.Length; i++) {
            // A recipe is unlocked once the current scene number reaches CanCraftSince; for
            // example, CanCraftSince 3 stays disabled in scene 2.
            _buttons[i].interactable = (_recepies[i].CanCraftSince <= SceneControlManager.CurrentSceneNumber);
        }
    }

    #region Craft Position Page

    public void ItemClicked(int itemIndex) {
        _selectedItemIndex = itemIndex;
        UpdateCraftPageValues();

        MyUI.SetCanvasState(_itemSelectionPage, false);
        MyUI.SetCanvasState(_craftPage, true);
        // Keeps the console close lock for as long as the detail page is shown.
        _whileNotMainPageCoroutine = StartCoroutine(WhileNotMainPage());
    }

    public void OnCraftButtonSubmit() {
        OnCraftButton(true);
    }
    public void OnCraftButtonPointerDown() {
        OnCraftButton(false);
    }
    /// <summary>
    /// Submit crafts once; pointer down starts the hold loop, which makes its first craft at once.
    /// </summary>
    private void OnCraftButton(bool submit) {
        if (_selectedItemIndex < 0 || _selectedItemIndex >= _recepies.Length) {
            Debug.LogError(name + " caused: selectedItemIndex is not in rage on CraftButtonPressed", this);
            return;
        }
        // interactable mirrors CanBeCrafted as of the last page refresh, so a recipe without
        // enough ingredients does nothing here.
        if(!_craftButton.interactable) {
            return;
        }
        // Stops any running hold loop first, so two loops never craft at the same time.
        StopButtonPressedCoroutine();
        if(submit) {
            Craft();
        } else {
            _buttonPressedCoroutine = StartCoroutine(WhileCraftButtonPressed());
        }
    }

    public void OnCraftButtonPointerReleased() {
        StopButtonPressedCoroutine();
    }

    private void Craft() {
        TrainConsoleCraftItem item = _recepies[_selectedItemIndex];
        // ApplyCraft checks the ingredients again, so the sound and the refresh only happen when
        // an item was really made.
        if(item.ApplyCraft()) {
            GameManager.Audio.Play(item.SoudOnCraft, 0.8f, 1f);
            // The refresh also resets the craft button's interactable state, which the hold loop
            // reads to decide whether to go on.
            UpdateCraftPageValues();
        }
    }

    /// <summary>
    /// The loop condition is checked after each craft. Once the ingredients are spent or the button
    /// turns non-interactable, the loop ends on its own; otherwise OnCraftButtonPointerReleased
    /// stops it.
    /// </summary>
    private IEnumerator WhileCraftButtonPressed() {
        Craft();
        yield return null;
        float delay = _craftDelay;
        // While button pressed and can craft
        while (_recepies[_selectedItemIndex].CanBeCrafted() && _craftButton.interactable) {
            yield return new WaitForSeconds(delay);
            delay -= delay / 6;
            if(delay < _craftMinDelay) {
                delay = _craftMinDelay;
            }
            Craft();
        }
    }

    private void StopButtonPressedCoroutine() {
        if(_buttonPressedCoroutine != null) {
            StopCoroutine(_buttonPressedCoroutine);
            _buttonPressedCoroutine = null;
        }
    }

    /// <summary>
    /// Needs a valid _selectedItemIndex. The crafted count and the three ingredient rows are read
    /// from the inventory each time, so repeated crafting shows current numbers.
    /// </summary>
    private void UpdateCraftPageValues() {
        TrainConsoleCraftItem item = _recepies[_selectedItemIndex];
        _itemPreview.sprite = item.ItemIcon;
        _amountInInventoryText.text = GameManager.Items.Have(item.CraftedItem).ToString();

        SetRequiredIngradient(0, item.FirstIngraient, item.FirstIngradientRequired);
        SetRequiredIngradient(1, item.SecondIngraient, item.SecondIngradientRequired);
        SetRequiredIngradient(2, item.ThirdIngraient, item.ThirdIngradientRequired);

        // set craft button state
        SetCraftButtonState(item.CanBeCrafted());
    }

    private void SetRequiredIngradient(int index, ItemType type, int requiredAmount) {
        // A slot set to None hides all three of its labels and skips the inventory lookup.
        SetIngradientActiveState(index, type != ItemType.None);
        if (type == ItemType.None) {
            return;
        }

        int haveAmount = GameManager.Items.Have(type);
        // For example, needing 4 while holding 3 gives the invalid colour and shows "4" and "(3)".
        bool velidValue = haveAmount >= requiredAmount;
        SetIngradientColor(index, velidValue ? _textVelid : _textInvalid);
        SetIngradientValues(index, Item.AsLocalizedString(type, false), requiredAmount, haveAmount);
    }

    private void SetIngradientActiveState(int index, bool state) {
        _ingradientNames[index].gameObject.SetActive(state);
        _ingradientRequiredAmounts[index].gameObject.SetActive(state);
        _ingradientsInInventory[index].gameObject.SetActive(state);
    }

    private void SetIngradientColor(int index, Color color) {
        _ingradientNames[index].color = color;
        _ingradientRequiredAmounts[index].color = color;
        _ingradientsInInventory[index].color = color;
    }
    private void SetIngradientValues(int index, string nameToDisplay, int requiredAmount, int inInventory) {
        _ingradientNames[index].text = nameToDisplay;
        _ingradientRequiredAmounts[index].text = requiredAmount.ToString();
        _ingradientsInInventory[index].text = "(" + inInventory + ")";
    }

    private void SetCraftButtonState(bool state) {
        _craftButton.interactable = state;
        // Dims the mark and label when crafting isn't possible (alpha 0.6 and 0.5) instead of
        // hiding them.
        _craftButtonMarkImage.color = Colors.WithAlpha(Color.white, state ? 1 : 0.6f);
        _craftButtonText.color = Colors.WithAlpha(Color.white, state ? 1 : 0.5f);
    }

    #endregion

    #region Other Methods

    public void BackButtonClicked() {
        SetDefaultPage();
        // Moves UI selection back to the recipe button that was open, so keyboard or gamepad
        // navigation continues from it.
        EventSystem.current.SetSelectedGameObject(_buttons[_selectedItemIndex].gameObject);
    }

    private void SetDefaultPage() {
        // Stops the running WhileNotMainPage, so no stale loop waits for a later close input.
        if (_whileNotMainPageCoroutine != null) StopCoroutine(_whileNotMainPageCoroutine);

        _console.CloseLocked = false;
        MyUI.SetCanvasState(_itemSelectionPage, true);
        MyUI.SetCanvasState(_craftPage, false);
    }

    /// <summary>
    /// Polls the close-modal input every frame. One more frame passes after the input is seen, and
    /// only then does the page go back to the recipe list and release the lock.
    /// </summary>
    private IEnumerator WhileNotMainPage() {
        _console.CloseLocked = true;
        while (!GameManager.Input.CloseModal(false, false)) {
            yield return null;
        }
        yield return null;
        BackButtonClicked();
    }
    #endregion
}

/// <summary>
/// Serializable recipe: one crafted item and up to three ingredient slots. A slot whose type is
/// None is unused, and its required amount is ignored.
/// </summary>
[Serializable]
public class TrainConsoleCraftItem
{
    public Sprite ItemIcon;
    public ItemType CraftedItem;
    public int CanCraftSince;

    [Space]
    public Sound SoudOnCraft;

    [Separator("First Ingradient")]
    public ItemType FirstIngraient;
    public int FirstIngradientRequired;

    [Separator("Second Ingradient")]
    public ItemType SecondIngraient;
    public int SecondIngradientRequired;

    [Separator("Third Ingradient")]
    public ItemType ThirdIngraient;
    public int ThirdIngradientRequired;

    /// <summary>
    /// Returns false as soon as any used slot's inventory count is below its required amount. When
    /// all three slots are None it returns true.
    /// </summary>
    public bool CanBeCrafted() {
        if(FirstIngraient != ItemType.None && GameManager.Items.Have(FirstIngraient) < FirstIngradientRequired) {
            return false;
        }
        if(SecondIngraient != ItemType.None && GameManager.Items.Have(SecondIngraient) < SecondIngradientRequired) {
            return false;
        }
        if(ThirdIngraient != ItemType.None && GameManager.Items.Have(ThirdIngraient) < ThirdIngradientRequired) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Does nothing and returns false if the check fails. Otherwise it adds one crafted item, then
    /// takes each used slot's required amount from the inventory.
    /// </summary>
    public bool ApplyCraft() {
        if(!CanBeCrafted()) {
            return false;
        }
        GameManager.Items.AddItem(CraftedItem, 1);
        if(FirstIngraient != ItemType.None) GameManager.Items.Get(FirstIngraient, FirstIngradientRequired);
        if(SecondIngraient != ItemType.None) GameManager.Items.Get(SecondIngraient, SecondIngradientRequired);
        if(ThirdIngraient != ItemType.None) GameManager.Items.Get(ThirdIngraient, ThirdIngradientRequired);

        return true;
    }

    public void Assert(){
        
    }
}
