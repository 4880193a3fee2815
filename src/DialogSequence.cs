/*
 * Plays the DialogSystem children of this object as a scripted conversation, one child per
 * notification. Start pauses each child, routes its trigger's notifications back to this object,
 * and records them in child order. Each notification from the listener starts the next child
 * through PlayDialog, which can move the camera to the speaker before triggering the interaction.
 * After the last child, OnSequenceEnd fires. While SequenceInProcess is true, LateUpdate keeps the
 * player's input and turning off.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityQuery;

public class DialogSequence : MonoBehaviour
{
	[Space, SerializeField] private bool _followSpeaker;
	[SerializeField, ConditionalField("_followSpeaker")] private Transform _maxLeft;
	[SerializeField, ConditionalField("_followSpeaker")] private Transform _maxRight;
	
	public Action OnSequenceEnd;
	
    [SerializeField, Space] private bool _autodisableSequence = true;

	private bool _sequenceInProcess;

	public bool SequenceInProcess
	{
		get { return _sequenceInProcess; }
		set
		{
			_sequenceInProcess = value;
			GameManager.Player.InputDisabled = value;
			GameManager.Player.TurnDisabled = value;
			// Clearing the flag hands the camera back to the player.
			if(!value) GameManager.Camera.SetFollowBy(GameManager.Player.transform, false);
		}
	}
	
	private InteractiveTriggerListener _listener;
	private readonly List<InteractiveTrigger> _triggers = new List<InteractiveTrigger>();
	private readonly List<DialogSystem> _dialogs = new List<DialogSystem>();
	
	/// <summary>
	/// Index of the next child to play; it only grows, so each child plays once.
	/// </summary>
	private int _dialogIndex;

	private void Awake()
	{
		_listener = gameObject.InteractiveTriggerListener(false);
	}

	private void Start()
	{
		foreach(Transform child in transform)
		{
			var dialogSystem = child.GetComponent<DialogSystem>();
			if(dialogSystem == null) continue;
			
			// OnNotified does not read the key.
			dialogSystem.NotificationKey = 2;
			dialogSystem.DisableInputToggle = true;

			var trigger = child.gameObject.GetOrAddComponent<InteractiveTrigger>();
			        trigger.DisableColliderTrigger();
			// ReadyToInteract checks Paused, so children cannot be talked to until the sequence
			// starts.
			dialogSystem.Paused = true;
			trigger.Listeners = new[] {gameObject};
			
			_triggers.Add(trigger);
			_dialogs.Add(dialogSystem);
		}
	}

	private void OnEnable()
	{
		_listener.Notified += OnNotified;
	}
	
	private void OnDisable()
	{
		_listener.Notified -= OnNotified;
	}
	
	private void OnNotified(int key, bool loaded)
	{
		GameManager.Player.InputDisabled = true;
		GameManager.Player.TurnDisabled = true;
		
		// The first notification unpauses every child.
		if(!SequenceInProcess)
		{
			for(int i = 0; i < _dialogs.Count; i++) _dialogs[i].Paused = false;
		}
		
		if(_dialogIndex < _triggers.Count)
		{
			SequenceInProcess = true;
			StartCoroutine(PlayDialog(_dialogIndex));
			_dialogIndex++;
		}
		else
		{
			// With _autodisableSequence off, input stays disabled after the last dialog.
			if(_autodisableSequence) SequenceInProcess = false;
			if(OnSequenceEnd != null) OnSequenceEnd();
		}
	}

	private IEnumerator PlayDialog(int index)
	{
		yield return new WaitForSeconds(.3f);
		
		if(_followSpeaker)
		{
			var toFollow = _triggers[index].transform;
			// Clamps the camera target: a speaker at x=12 with _maxRight at x=10 gives _maxRight.
			if(_maxLeft != null)
			{
				if(_triggers[index].transform.position.x < _maxLeft.position.x)
				{
					toFollow = _maxLeft;
				}
			}

			if(_maxRight != null)
			{
				if(_triggers[index].transform.position.x > _maxRight.position.x)
				{
					toFollow = _maxRight;
				}
			}

			GameManager.Camera.SetFollowBy(toFollow, false);
		}
		
		yield return new WaitForSeconds(.5f);
		_triggers[index].gameObject.GetOrAddComponent<InteractiveTrigger>().Interact();
	}

	private void LateUpdate()
	{
		if(!SequenceInProcess) return;
		
		// Keeps the player facing a point 2 units to the right each frame.
		GameManager.Player.LookAtPoint(GameManager.Player.transform.position.x + 2f);
		GameManager.Player.InputDisabled = true;
		GameManager.Player.TurnDisabled = true;
	}

	private void OnDrawGizmos()
	{
		// Markers start 1.7 above the first child and rise by 0.2 per child, and lines join
		// consecutive markers.
		float yOffs = 1.5f;
		int stepNumber = 0;
		Vector3 lastPoint = Vector3.zero;
		foreach(Transform child in transform)
		{
			var dialogSystem = child.GetComponent<DialogSystem>();
			if(dialogSystem == null) continue;
			
			yOffs += .2f;
			Vector3 newPoint = child.position.OffsetY(yOffs);
			if(stepNumber > 0)
			{
				Gizmos.color = Color.green.WithAlphaSetTo(.3f);
				Gizmos.DrawLine(lastPoint, newPoint);
			}

			Gizmos.color = Color.green;
            lastPoint = child.position.OffsetY(yOffs);
			stepNumber++;
			
			DeadcowBox.MyGizmo.DrawString(stepNumber.ToString(), newPoint, Color.green);
		}
		
		Gizmos.color = Color.yellow.WithAlphaSetTo(.4f);
		if(_maxLeft != null)
		{
			Gizmos.DrawLine(_maxLeft.position.OffsetY(1.5f), _maxLeft.position.OffsetY(-1.5f));			
		}

		if(_maxRight != null)
		{
			Gizmos.DrawLine(_maxRight.position.OffsetY(1.5f), _maxRight.position.OffsetY(-1.5f));			
		}
	}
}
