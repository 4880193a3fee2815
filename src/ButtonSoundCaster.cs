/*
 * Plays the OnClick sound through GameManager.Audio when the attached Button is clicked or the
 * attached Toggle turns on. A Button takes priority over a Toggle, and an object with neither only
 * logs errors.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSoundCaster : MonoBehaviour
{
	public Sound OnClick;

	private void Start()
	{
		Button button = GetComponent<Button>();
		if (button != null)
		{
			button.onClick.AddListener(delegate
			{
				GameManager.Audio.Play(OnClick);
			});
			return;
		}
		Toggle toggle = GetComponent<Toggle>();
		if (toggle != null)
		{
			// wasOn starts from the toggle's state at Start, so the sound plays only on an
			// off-to-on change and never on turning off.
			bool wasOn = toggle.isOn;
			toggle.onValueChanged.AddListener(delegate(bool isOn)
			{
				if (wasOn != isOn && isOn)
				{
					GameManager.Audio.Play(OnClick);
				}
				wasOn = isOn;
			});
			return;
		}
		Debug.LogError(base.name + " caused: Object must contain Button or Trigger", this);
		if (OnClick == null)
		{
			Debug.LogError(base.name + " caused: OnClick sound not assigned", this);
		}
	}
}
