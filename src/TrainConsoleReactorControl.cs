/*
 * Every frame, this refreshes the reactor readouts: battery amount, consumed power and console
 * consumption, each formatted by TrainController. It also swaps indicator sprites between green
 * and red: one big indicator for consumed power against battery, and one small indicator each for
 * the depreciation and vent systems.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainConsoleReactorControl : MonoBehaviour
{
    [Space]
    [SerializeField]
    private TMPro.TextMeshProUGUI _maxPowerText = null;
    [SerializeField]
    private TMPro.TextMeshProUGUI _currentPowerText = null;
    [SerializeField]
    private TMPro.TextMeshProUGUI _consolePowerText = null;

    [Space]
    [SerializeField]
    private Image _currentPowerImage = null;
    [SerializeField]
    private Image _depSystemImage = null;
    [SerializeField]
    private Image _ventSystemImage = null;

    [Space]
    [SerializeField]
    private Sprite _bigGreen = null;
    [SerializeField]
    private Sprite _bigRed = null;
    [SerializeField]
    private Sprite _smallGreen = null;
    [SerializeField]
    private Sprite _smallRed = null;


    private void Update() {
        SetCorrectPowerValues();
        SetPowerImage();

        // The small indicator turns green when the system's PowerPercents is below its
        // WarningPercent, and red otherwise.
        SetSystemImage(_depSystemImage, TrainController.Instance.DepreciationSystem.PowerPercents < TrainController.Instance.DepreciationSystem.WarningPercent);
        SetSystemImage(_ventSystemImage, TrainController.Instance.VentSystem.PowerPercents < TrainController.Instance.VentSystem.WarningPercent);
    }

    private void SetCorrectPowerValues() {
        TrainController.Instance.DisplayEnergyTo(TrainController.Instance.BatteryAmount, _maxPowerText, false);
        TrainController.Instance.DisplayEnergyTo(TrainController.Instance.ConsumedPower, _currentPowerText, false);
        TrainController.Instance.DisplayEnergyTo(TrainController.Instance.ConsolePowerConsumption, _consolePowerText, false);
    }

    private void SetPowerImage() {
        bool powerIsOk = TrainController.Instance.ConsumedPower <= TrainController.Instance.BatteryAmount;
        // Any sprite other than _bigGreen counts as red. The sprite is assigned only when it
        // differs from the wanted state, for example red while consumption is at or below the
        // battery amount.
        bool isGreen = _currentPowerImage.sprite == _bigGreen;
        if(powerIsOk == isGreen) {
            // each equels - we don't have to change sprite
            return;
        }
        _currentPowerImage.sprite = powerIsOk ? _bigGreen : _bigRed;
    }

    /// <summary>
    /// Uses the same compare-before-assign rule as SetPowerImage, with the small sprites.
    /// </summary>
    private void SetSystemImage(Image system, bool state) {
        bool isGreen = system.sprite == _smallGreen;
        if(state == isGreen) {
            return;
        }

        system.sprite = state ? _smallGreen : _smallRed;
    }
}
