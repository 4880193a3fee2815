/*
 * Every 0.2 seconds, this moves a slider to the background progress fraction (0 to 1) and shows a
 * speed figure taken from the speed system's CurrentSpeed plus a small random drift.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TrainConsoleSpeedPanel : MonoBehaviour
{
    [SerializeField]
    private Slider _slider = null;
    [SerializeField]
    private TMPro.TextMeshProUGUI _speed = null;

    private TrainSystemSpeed _speedSystem;

    private void Start() {
        _speedSystem = FindObjectOfType<TrainSystemSpeed>();

        StartCoroutine(UpdateValues());
    }

    private IEnumerator UpdateValues() {
        int fakeOffset = 0;
        while(this.gameObject != null) {
            yield return new WaitForSeconds(0.2f);
            _slider.value = GameManager.Background.PercentsPassed / 100;
            // Each tick has a 15% chance of drift. When it drifts, it steps −1 about 40% of the
            // time and +1 otherwise, always kept within −3..3.
            if(Random.value > 0.85f) {
                fakeOffset += Random.value > 0.6f ? - 1 : 1;
                fakeOffset = Mathf.Clamp(fakeOffset, -3, 3);
            }
            // For example, CurrentSpeed 2 gives 7 plus the offset; any result below 5 is shown as
            // 5.
            int fakeSpeed = (int) (_speedSystem.CurrentSpeed * 3.5f) + fakeOffset;
            int toShow = fakeSpeed < 5 ? 5 : fakeSpeed;
            _speed.text = toShow.ToString();
        }
    }
}
