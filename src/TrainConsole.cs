/*
 * Opens a console panel when the player interacts with it: player input is turned off, the cursor
 * is shown, and the panel appears after two frames. The panel stays open until the modal close
 * input succeeds while the panel is not close-locked, or until the close button sets ToClose. Then
 * it hides and restores input and cursor.
 */
using UnityEngine;
using UnityQuery;

public class TrainConsole : MonoBehaviour, IInteractive
{
	[MustBeAssigned, SerializeField] private TrainConsolePanel _panelInstance;
	public IconsSystem Icons { get; private set; }
	[MustBeAssigned, SerializeField] private UnityEngine.UI.Button _closeButton;
	private bool _toClose;

	public bool ToClose
	{
		// Reading the flag clears it, so one close-button click ends one wait.
		private get
		{
			var toClose = _toClose;
			_toClose = false;
			return toClose;
		}
		set => _toClose = value;
	}

	private void Awake()
	{
		Icons = gameObject.GetOrAddComponent<IconsSystem>();
	}
	
	private void Start()
	{
		gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);
		_panelInstance.gameObject.SetActive(true);
		_panelInstance.SetVisibility(false);
		
		_closeButton.onClick.AddListener(() => ToClose = true );
	}

	public bool ReadyToInteract => true;

	public void OnInteracted()
	{
		GameManager.Player.InputDisabled = true;
		GameManager.Interface.TriggerCursor(true);
		StartCoroutine(RemoveOnAction());
	}

	private System.Collections.IEnumerator RemoveOnAction()
	{
		yield return null;
		yield return null;
		_panelInstance.SetVisibility(true);
		// The close button exits the loop even when the panel is close-locked, while the modal
		// close input does not.
		while ((_panelInstance.CloseLocked || !GameManager.Input.CloseModal(false, false)) && !ToClose)
			yield return null;
		yield return null;
		_panelInstance.SetVisibility(false);
		GameManager.Interface.TriggerCursor(false);
		GameManager.Player.InputDisabled = false;
	}
}
