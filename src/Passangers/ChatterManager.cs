/*
 * Drives scripted passenger conversations for the current scene, plus short reactions to deaths
 * and other events. Awake loads the scene's sequences from localization terms. Start then walks
 * them in order, assigns passengers to each case's roles and runs one PlayCase at a time, tracked
 * through _currentCaseCoroutine. Trigger notifications set _currentEventIndex, which releases
 * waiting sequences, and can stop the running case; ActivityCheck toggles dialog windows whenever
 * SystemIsActive changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using UnityQuery;

namespace Passangers
{
	public class ChatterManager : MonoBehaviour
	{
		public static ChatterManager Instance { get; private set; }

		ChatterSequence[] _sequences;
		HashSet<ChattingPassanger> _passangers;
		Coroutine _currentCaseCoroutine;
		InteractiveTriggerListener _listener;
		Dictionary<ChatterEventType, ChatterEventEntry[]> _eventEntries;

		/// <summary>
		/// Key of the last notified event; -1 means none yet, so any sequence with OnEvent above
		/// zero waits in Start until OnEventNotification sets its key.
		/// </summary>
		int _currentEventIndex = -1;

		/// <summary>
		/// Chatter advances only while the train light system is on and the player is left of the
		/// chatter zone on x; PlayCase pauses on this and ActivityCheck reacts to it.
		/// </summary>
		bool SystemIsActive
		{
			get
			{
				return 
					TrainSystemLights.Instance.IsActive && 
					GameManager.Player.transform.position.x < TrainController.Instance.ChatterZone.position.x;
			}
		}

		void Awake()
		{
			Instance = this;

			_sequences = GetAllSequences(SceneControlManager.CurrentSceneId);
			_listener = gameObject.InteractiveTriggerListener();
		}

		IEnumerator Start()
		{
			yield return null;

			var passangersOnScene = GetComponentsInChildren<PassangerController>().Where(p => !p.IsDead);

			_passangers = new HashSet<ChattingPassanger>(passangersOnScene.Select(p => new ChattingPassanger(p)));
			if(_passangers.IsNullOrEmpty())
				yield break;

			StartCoroutine(ActivityCheck());

			for(int i = 0; i < _sequences.Length; i++)
			{
				ChatterSequence sequenceToRun = _sequences[i];
				if(sequenceToRun == null)
					continue;

				// Cases that need the most roles are tried first, so a fuller conversation wins
				// when enough passengers are free.
				var cases = sequenceToRun.Cases.OrderByDescending(c => c.Passangers.Length).ToArray();

				bool awaited = false;
				// awaited becomes true only if this loop actually waited; when the event has
				// already fired, it stays false.
				while(sequenceToRun.OnEvent > 0 && _currentEventIndex != sequenceToRun.OnEvent)
				{
					awaited = true;
					yield return null;
				}
					

				// TryAssignActors sets roles as a side effect and each failed attempt clears them,
				// so afterwards only the chosen case's roles are set, or none.
				ChatterCase caseToRun = cases.FirstOrDefault(s => TryAssignActors(s.Passangers));
				if(caseToRun == null)
					continue;

				// Waits out event reactions while every role can still chat, and drops the case if
				// a role becomes unavailable in the meantime.
				while(_passangers.Any(p => p.IsInEvent) && CaseIsValid(caseToRun))
					yield return null;

				if(!CaseIsValid(caseToRun))
					continue;
				
				// The SequenceDelay pause applies only to sequences that neither break the
				// previous one nor waited for an event.
				bool caseWithWait = !sequenceToRun.BreakPrevious && !awaited;
				_currentCaseCoroutine = StartCoroutine(PlayCase(caseToRun, caseWithWait));
				while(_currentCaseCoroutine != null)
					yield return null;

				yield return null;
			}
		}

		IEnumerator PlayCase(ChatterCase caseToRun, bool withDelay)
		{
			if(withDelay)
				yield return new WaitForSeconds(GameManager.Instance.PassangersSettings.SequenceDelay);
			

			for(int i = 0; i < caseToRun.Messages.Length; i++)
			{
				ChatterEntry currentEntry = caseToRun.Messages[i];

				while(!SystemIsActive)
					yield return null;

				yield return new WaitForSeconds(GameManager.Instance.PassangersSettings.SubMessgesDelay);

				// If no passenger holds this line's role, or it is dead, the rest of the case is
				// dropped; leaving the loop still clears _currentCaseCoroutine, so Start moves on.
				ChattingPassanger currentPassanger = _passangers.SingleOrDefault(p => p.CurrentRole == currentEntry.Passanger);
				if(currentPassanger == null || currentPassanger.Passanger.IsDead)
					break;

				while(currentPassanger.IsInEvent)
					yield return null;
				
				string messageToShow = currentEntry.GetMessage();
				currentPassanger.ShowMessage(messageToShow);

				while(currentPassanger.IsMessageShowing)
					yield return null;

				// The reading pause ends early once the speaker can no longer chat, for example
				// when an event reaction starts.
				float delay = GetMessageDelay(messageToShow);
				float elapsed = 0;
				while(elapsed < delay)
				{
					yield return null;
					if(!currentPassanger.CanChat)
						break;

					elapsed += Time.deltaTime;
				}

				if(!currentPassanger.IsInEvent && currentPassanger.Passanger != null)
					yield return StartCoroutine(currentPassanger.Passanger.DialogWindow.HideCoroutine());

			}

			_currentCaseCoroutine = null;
		}

		float GetMessageDelay(string message)
		{
			// Each tag becomes one space before counting, so <b>Hi</b> counts 4 and gives
			// MessageDefaultDelay plus 4 times PerLetterDelay.
			int symbolsCount = Regex.Replace(message, "<[^>]*>", " ").Length; //ignoring tags
			return GameManager.Instance.PassangersSettings.MessageDefaultDelay + GameManager.Instance.PassangersSettings.PerLetterDelay * symbolsCount;
		}

		IEnumerator ActivityCheck()
		{
			// Starting from false means a system that is already active toggles windows on in the
			// first frame; passengers in an event reaction are skipped because ShowEventMessage
			// drives their window.
			bool wasActive = false;
			while(gameObject != null)
			{
				while(wasActive == SystemIsActive)
					yield return null;

				wasActive = SystemIsActive;
				foreach(ChattingPassanger p in _passangers)
				{
					if(p.IsInEvent)
						continue;

					p.Passanger.DialogWindow.LiteToggle(SystemIsActive);
				}

			}
		}

		void OnEnable()
		{
			_listener.Notified += OnEventNotification;
		}

		void OnDisable()
		{
			_listener.Notified -= OnEventNotification;
		}

		void OnEventNotification(int key, bool loaded)
		{
			ChatterSequence eventSequence = _sequences.SingleOrDefault(c => c.OnEvent == key);
			if(eventSequence == null)
				Debug.LogError(gameObject.name + " caused: Event case with key " + key + " not found", this);
			else
			{
				// Recording the key releases the wait in Start; a breaking sequence also stops the
				// case now playing.
				_currentEventIndex = key;
				if(eventSequence.BreakPrevious)
					StopCase();
			}
		}

		void StopCase()
		{
			// Clearing the handle ends the wait in Start, and clearing roles frees every assigned
			// passenger for the next TryAssignActors.
			if(_currentCaseCoroutine != null)
			{
				StopCoroutine(_currentCaseCoroutine);
				_currentCaseCoroutine = null;
			}

			foreach(ChattingPassanger passanger in _passangers)
			{
				if(passanger.CurrentRole.IsNullOrEmpty())
					continue;
				passanger.Passanger.DialogWindow.Hide();
				passanger.CurrentRole = null;
			}
		}

		public void OnDead(PassangerController passanger)
		{
			ChattingPassanger chattingPassanger = _passangers.SingleOrDefault(p => p.Passanger == passanger);
			if(chattingPassanger == null)
			{
				Debug.LogError("Passanger " + passanger.name + " is not tracked by chatting manager");
				return;
			}

			if(!chattingPassanger.CurrentRole.IsNullOrEmpty())
				StopCase();
			chattingPassanger.OnDead();
			_passangers.Remove(chattingPassanger);

			ChattingPassanger[] others = _passangers.Where(p => p != null && !p.Passanger.CriticallyInjured).ToArray();

			// With more than one survivor the counter starts at 0 or 1 at random, and only even
			// counts react, so every other passenger in set order speaks: with three, either the
			// first and third or only the second. A single survivor always reacts.
			int counter = (others.Length > 1) ? UnityEngine.Random.Range(0, 2) : 0;

			foreach(ChattingPassanger p in others)
			{
				if(counter % 2 == 0)
					p.ShowEventMessage(ChatterEventType.OnDeath);
				counter++;
			}
		}

		public void OnEvent(PassangerController passanger, ChatterEventType eventType)
		{
			ChattingPassanger chattingPassanger = _passangers.SingleOrDefault(p => p.Passanger == passanger);
			if(chattingPassanger == null)
			{
				Debug.LogError("Passanger " + passanger.name + " is not tracked by chatting manager");
				return;
			}
	
			// SeenDanger reactions are shown even during a case; other event types are skipped for
			// passengers who hold a role.
			if(eventType != ChatterEventType.SeenDanger && !chattingPassanger.CurrentRole.IsNullOrEmpty())
				return;
			
			chattingPassanger.ShowEventMessage(eventType);
		}

		bool TryAssignActors(string[] passangersNames)
		{
			foreach(ChattingPassanger p in _passangers)
				p.CurrentRole = null;

			// OrderBy on the bool puts named roles ahead of Random ones, so specific passengers
			// are claimed by name before random roles draw from whoever is left.
			List<string> orderedKeys = new List<string>(passangersNames.OrderBy(n => n.Contains("Random")));

			List<ChattingPassanger> freePassangers = _passangers.Where(p => p.CanChat).ToList();
			foreach(string key in orderedKeys)
			{
				// A named role matches a GameObject name among free passengers only; a busy or
				// missing passenger fails the whole case, which clears every role and returns
				// false.
				ChattingPassanger passanger = 
					key.Contains("Random") ? 
						(freePassangers.IsNullOrEmpty() ? null : freePassangers[UnityEngine.Random.Range(0, freePassangers.Count)])
						: freePassangers.SingleOrDefault(p => p.Passanger.name == key);
				
				if(passanger == null)
				{
					foreach(ChattingPassanger p in _passangers)
						p.CurrentRole = null;

					Debug.LogWarning("Sequence with passangers " + string.Join(", ", passangersNames).Colored(Colors.Maroon) + " cannot be enabled");
					return false;
				}

				passanger.CurrentRole = key;
				freePassangers.Remove(passanger);
			}
				
			return true;
		}

		bool CaseIsValid(ChatterCase chatterCase)
		{
			for(int i = 0; i < chatterCase.Passangers.Length; i++)
			{
				string role = chatterCase.Passangers[i];
				ChattingPassanger passanger = _passangers.SingleOrDefault(p => p.CurrentRole == role);
				if(passanger == null || !passanger.CanChat)
					return false;
			}

			return true;
		}

		public string GetLocalizedEventMessage(ChatterEventType eventType, PassangerIdentity identity)
		{
			// Event entries are grouped by type once, on first use. Each requested type needs at
			// least one entry with identity None or the passenger's own identity, or the lookup or
			// the index throws.
			if(_eventEntries == null)
			{
				_eventEntries = GetAllEventEntries()
					.GroupBy(e => e.EventType)
					.ToDictionary(k => k.Key, v => v.ToArray());
			}

			string[] messages = _eventEntries[eventType].Where(e => e.Identity == PassangerIdentity.None || e.Identity == identity).Select(e => e.GetMessage()).ToArray();

			return messages[UnityEngine.Random.Range(0, messages.Length)];
		}


		// static helpers
		public static ChatterSequence[] GetAllSequences(string sceneNumber)
		{
			// Sorting before GroupBy keeps the groups in ascending sequence id, with entries
			// inside each ordered by case and then message.
			ChatterSequence[] sequences = GetAllEntries(sceneNumber)
				.OrderBy(s => s.SequenceId)
				.ThenBy(s => s.CaseId)
				.ThenBy(s => s.MessageId)
				.GroupBy(e => e.SequenceId)
				.Select(g => new ChatterSequence(g.ToArray())).ToArray();

			return sequences;
		}

		public static ChatterEntry[] GetAllEntries(string sceneNumber)
		{
			LocalizationManager.UpdateSources();
			LanguageSource source = LocalizationManager.Sources[0];

			// The scene id is matched up to its '/', so "1" does not pick up scene "10".
			return source.GetTermsList().Where(t => t.StartsWith("Chatter/" +sceneNumber + "/"))
				.Select(t => new ChatterEntry(source.GetTermData(t))).OrderBy(t => t.Term.Term).ToArray();
		}

		public static ChatterEventEntry[] GetAllEventEntries()
		{
			LocalizationManager.UpdateSources();
			LanguageSource source = LocalizationManager.Sources[0];

			return source.GetTermsList().Where(t => t.StartsWith("Chatter/" + "Events/"))
				.Select(t => new ChatterEventEntry(source.GetTermData(t))).ToArray();
		}
	}
}
