using UnityEngine;
using UnityEngine.UI;

public class ButtonSoundCaster : MonoBehaviour
{
	public Sound OnClick;

	private void Start()
	{
		Button component = GetComponent<Button>();
		if (component != null)
		{
			component.onClick.AddListener(delegate
			{
				GameManager.Audio.Play(OnClick);
			});
			return;
		}
		Toggle component2 = GetComponent<Toggle>();
		if (component2 != null)
		{
			// Tracks the last value so the sound plays only when the toggle turns on, never when
			// it turns off or is set to its current value.
			bool val = component2.isOn;
			component2.onValueChanged.AddListener(delegate(bool v)
			{
				if (val != v && v)
				{
					GameManager.Audio.Play(OnClick);
				}
				val = v;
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
