/*
 * Wraps a passenger controller with chat state: its current case role, whether it is dead for
 * chatter, and two coroutines run on ChatterManager.Instance. One coroutine shows any message and
 * the other runs an event reaction. A non-null handle means that coroutine is running, and each
 * coroutine nulls its own handle when it ends; IsMessageShowing, IsInEvent and CanChat are read
 * from these handles. Event reactions go through ShowMessage, so they replace any case line being
 * shown.
 */
using UnityEngine;

namespace Passangers
{
	public class ChattingPassanger
	{
		public readonly PassangerController Passanger;

		bool _isDead;

		Coroutine _showMessageCoroutine;
		Coroutine _eventMessageCoroutine;

		public ChattingPassanger(PassangerController passanger)
		{
			Passanger = passanger;
		}

		public string CurrentRole { get; set; }

		public bool IsMessageShowing { get { return _showMessageCoroutine != null; } }

		public bool IsInEvent { get { return _eventMessageCoroutine != null; } }

		public bool CanChat { get { return Passanger != null && !_isDead && !IsInEvent; } }

		public void ShowMessage(string message)
		{
			if(CheckIsDead())
				return;

			if(_showMessageCoroutine != null)
				ChatterManager.Instance.StopCoroutine(_showMessageCoroutine);

			_showMessageCoroutine = ChatterManager.Instance.StartCoroutine(ShowMessageCoroutine(message));
		}

		public void ShowEventMessage(ChatterEventType eventType)
		{
			if(CheckIsDead())
				return;

			Passanger.DialogWindow.LiteToggle(true);

			//event messages have priority
			if(_eventMessageCoroutine != null)
			{
				ChatterManager.Instance.StopCoroutine(_eventMessageCoroutine);
			}

			_eventMessageCoroutine = ChatterManager.Instance.StartCoroutine(ShowEventMessageCoroutine(eventType));
		}

		public void OnDead()
		{
			if(_showMessageCoroutine != null)
				ChatterManager.Instance.StopCoroutine(_showMessageCoroutine);
			if(_eventMessageCoroutine != null)
				ChatterManager.Instance.StopCoroutine(_eventMessageCoroutine);
			ChatterManager.Instance.StartCoroutine(Passanger.DialogWindow.HideCoroutine());

			_isDead = true;
		}

		bool CheckIsDead()
		{
			// A controller that died without OnDead being called is refused and logged, but
			// _isDead stays false.
			if(!_isDead && Passanger.IsDead)
			{
				Debug.LogError("Passanger " + Passanger.name + " is Dead but Chatter Manager is not notified", Passanger);
				return true;
			}

			return _isDead;
		}

		System.Collections.IEnumerator ShowMessageCoroutine(string message)
		{
			yield return ChatterManager.Instance.StartCoroutine(Passanger.DialogWindow.HideCoroutine());
			yield return null;
			Passanger.DialogWindow.ShowMessage(message);
			yield return null;
			while(Passanger.DialogWindow.IsProcessing)
				yield return null;

			_showMessageCoroutine = null;
		}

		System.Collections.IEnumerator ShowEventMessageCoroutine(ChatterEventType eventType)
		{
			string localizedEventMessage = ChatterManager.Instance.GetLocalizedEventMessage(eventType, Passanger.Info.Identity);
			ShowMessage(localizedEventMessage);

			// The handle stays set through the stay time and WaitAfterRandom, so the passenger
			// counts as in an event, and gets no case lines, until that wait ends.
			while(IsMessageShowing)
				yield return null;

			yield return new WaitForSeconds(GameManager.Instance.PassangersSettings.RandomMessageStayTime);
			Passanger.DialogWindow.Hide();

			yield return new WaitForSeconds(GameManager.Instance.PassangersSettings.WaitAfterRandom);
			_eventMessageCoroutine = null;
		}
	}

}
