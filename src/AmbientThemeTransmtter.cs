/*
 * Marks a trigger zone that switches the current scene's ambient theme to ThemeType when an object
 * tagged Player enters it.
 */
using UnityEngine;
using DG.Tweening;
using TeldaliaBox;

public class AmbientThemeTransmtter : MonoBehaviour
{
    public AmbientThemeType ThemeType;

    private void Start()
	{
		// A kinematic body lets this object report trigger contacts without physics moving it.
		UnityQuery.GameObjects.GetOrAddComponent<Rigidbody2D>(gameObject).isKinematic = true;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.CompareTag("Player")) return;
		GameManager.CurrentScene.AmbientTheme = ThemeType;
	}

	private void OnDrawGizmos()
	{
		TeldaliaBox.MyGizmo.DrawString(ThemeType.ToString(), transform.position, Color.green);
	}
}
