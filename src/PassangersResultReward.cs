/*
 * Draws one reward tile with an achieved or unachieved background, an optional item icon, and an
 * amount label shown only for amounts above one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PassangersResultReward : MonoBehaviour
{
    [SerializeField]
    private Image _rewardBG;
    [SerializeField]
    private Image _itemIcon;
    [SerializeField]
    private GameObject _amountPanel;

    [SerializeField]
    private TextMeshProUGUI _symbol;
    [SerializeField]
    private TextMeshProUGUI _amount;

    [SerializeField, Space]
    private Sprite _bg_bgAcheived;
    [SerializeField]
    private Sprite _bg_bgUnacheived;

    #region Public functions
    public void SetReward(bool acheived, Sprite itemIcon, int amount)
    {
        this._rewardBG.sprite = acheived ? _bg_bgAcheived : _bg_bgUnacheived;

        bool useSprite = itemIcon != null;
        // An amount of 1 or less hides the amount panel. A money reward of 1 therefore shows only
        // the background, and an item with amount 1 shows just its icon.
        bool useAmount = amount > 1;

        this._itemIcon.sprite = itemIcon;
        this._itemIcon.gameObject.SetActive(useSprite);

        this._amountPanel.SetActive(useAmount);

        if (useAmount)
        {
            // An icon means an item count, for example "X" and "3". No icon means money, for
            // example "$" and "50".
            this._symbol.text = useSprite ? "X" : "$";
            this._amount.text = amount.ToString();
        }
    }
    #endregion

}
