/*
 * Shows dialog text in a speech box that rides above a world object and reveals the text one chunk
 * at a time. ShowMessage stops any running reveal and starts ShowDialogBox. That coroutine splits
 * the text into lines, and each line into chunks around the <a>, <b> and <c> pause tags. FillLines
 * then builds one centred row per line with a hidden prefab instance per text chunk. The coroutine
 * fades the box in, raises it, and fades the chunks in order, pausing at each tag. ShowAll and
 * HideCoroutine cut the reveal short through StopDialogShow, and once DisableSystem has run, every
 * public entry point returns at once.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogCanvas : MonoBehaviour
{
	private const float TextFadeTime = .5f;
	private const float TimeToShow = .3f;
	private const float TimeToHide = .1f;
	
	private const float CanvasInitY = 1f;
	private const float CanvasOffsetY = 1.2f;
	
	private const float DelayA = .2f;
	private const float DelayB = .5f;
	private const float DelayC = 1.0f;

    private const string TagsPattern = "(<a>|<b>|<c>)";

	[SerializeField] private LayoutGroup _textPanel;
    [SerializeField, Space] private GameObject _textMessagePrefab;
	[Space, SerializeField] private CanvasGroup _canvas;
	[SerializeField] private CanvasGroup _parentCanvas;
	
	private UIFollow _uiFollow;
	
	/// <summary>
	/// One CanvasGroup per non-tag chunk, in reading order, so the reveal loop can index it with a
	/// counter that skips tags.
	/// </summary>
	private CanvasGroup[] _messages;
	/// <summary>
	/// True while _messages is being rebuilt, so ShowAll does not touch a null or half-built array.
	/// </summary>
	private bool _messagesSettingUp;
	
	private bool _systemDisabled;
	private bool _dialogOpen;
	private bool _dialogInterrupted;
	private bool _toggledOn;
	
	private Coroutine _showDialogCoroutine;
	private Tween _showChunkTween;

	private void Start()
	{
		_uiFollow = GetComponent<UIFollow>();
		_canvas.alpha = 0f;
	}

	public void ShowMessage(string message)
	{
		if(_systemDisabled) return;
		
		StopDialogShow();
		_showDialogCoroutine = StartCoroutine(ShowDialogBox(message));
	}

	public void ShowAll()
	{
		if(_systemDisabled) return;
		
		if(!IsProcessing) return;
		if(_messagesSettingUp) return;
		
		StopDialogShow();
		Array.ForEach(_messages, c => c.alpha = 1f);
	}
	
	public void LiteToggle(bool toggleIn)
	{
		if(_systemDisabled) return;
		// Returns whenever the requested state already matches _toggledOn, so repeated calls do
		// not restart the fade.
		if(toggleIn && _toggledOn || toggleIn == _toggledOn) return;
		
		_toggledOn = toggleIn;
		_parentCanvas.DOKill();
		_parentCanvas.DOFade(toggleIn ? 1f : 0f, TextFadeTime);
	}

	public void Hide()
	{
		if(_systemDisabled) return;
		
		StartCoroutine(HideCoroutine());
	}

	public void DisableSystem()
	{
		StartCoroutine(OnSystemDisable());
	}
	
	/// <summary>
	/// The flag is set only after the hide finishes, because HideCoroutine returns at once while
	/// _systemDisabled is true.
	/// </summary>
	private IEnumerator OnSystemDisable()
	{
		if(_systemDisabled) yield break;
		
		yield return StartCoroutine(HideCoroutine());
		
		_parentCanvas.DOKill();
		_parentCanvas.DOFade(0f, TextFadeTime);
		_systemDisabled = true;
	}

	public IEnumerator HideCoroutine()
	{
		if(_systemDisabled) yield break;
		if(!_dialogOpen) yield break;
		
		_dialogOpen = false;
		
		StopDialogShow();

		float elapsed = 0f;
		float initA = _canvas.alpha;

		// An alpha below 0.1 is cleared at once instead of being faded.
		if(initA < TimeToHide)
		{
			_canvas.alpha = 0f;
			yield break;
		}

		// The loop ends early if a new dialog reopens the box mid-fade. With initA 1 the divisor
		// is 0.1, so alpha reaches 0 after 0.1s. With initA 0.5 it reaches 0 after 0.05s, while
		// the loop still runs until 0.1s.
		while(elapsed < TimeToHide && !_dialogOpen)
		{
			elapsed += Time.deltaTime;
			_canvas.alpha = Mathf.Lerp(initA, 0f, elapsed /(TimeToHide * initA));
			yield return null;
		}
		
		_parentCanvas.DOKill();
		// Brings the parent canvas back to full opacity after the box has faded.
		yield return _parentCanvas.DOFade(1f, .2f).WaitForCompletion();
	}

	/// <summary>
	/// True from ShowMessage until the reveal loop ends on its own or StopDialogShow clears the
	/// handle.
	/// </summary>
	public bool IsProcessing { get { return _showDialogCoroutine != null; } }
	
	private IEnumerator ShowDialogBox(string text)
	{
		_messagesSettingUp = true;
		
		if(_dialogOpen)
		{
			_dialogInterrupted = true;
			yield return StartCoroutine(HideCoroutine());
		}

		_dialogInterrupted = false;
		_dialogOpen = true;
		_toggledOn = true;
		
		// Destroy is deferred to the end of the frame, so the old rows still exist while the new
		// ones are added.
		foreach (Transform child in _textPanel.transform) Destroy(child.gameObject);
		
		_messages = null;

		string[] lines;
		// Doubles every space, then splits into lines on '\n'.
		lines = text.Trim().Replace(" ", "  ").Split('\n');
		
		var entries = new string[lines.Length][];
		for(int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
            // The capture group makes Regex.Split keep tags as their own elements, so "Hi<a>there"
            // gives "Hi", "<a>", "there", with blanks dropped.
            entries[i] = Regex.Split(line, TagsPattern).Select(s => s.Trim()).Where(s => !string.IsNullOrEmpty(s)).ToArray();
        }

		_messages = FillLines(entries);
		
		_messagesSettingUp = false;
		
		// The box fades in while the follow offset rises from 1 to 1.2 over 0.3s, and the reveal
		// starts only after the rise ends.
		_canvas.DOFade(1f, TimeToShow);
		_uiFollow.OffsetY = CanvasInitY;
		yield return DOTween.To(() => _uiFollow.OffsetY, y => _uiFollow.OffsetY = y, CanvasOffsetY, TimeToShow)
			.WaitForCompletion();
		
		int textIndex = 0;
		for(int i = 0; i < entries.Length; i++)
		{
			string[] line = entries[i];
			foreach(string msg in line)
			{
				if(_dialogInterrupted) break;
				
				string message = msg.Trim();
				// A tag waits 0.2s, 0.5s or 1s; any other entry fades in the next chunk.
				if(GetDelayFromEntry(message) > 0)
				{
					yield return new WaitForSeconds(GetDelayFromEntry(message));
				}
				else
				{
					// Kill(true) completes the previous chunk at full alpha before the next one
					// starts.
					if(_showChunkTween != null) _showChunkTween.Kill(true);
					// SetSpeedBased makes TextFadeTime act as a rate, not a duration.
					_showChunkTween = _messages[textIndex++].DOFade(1f, TextFadeTime).SetSpeedBased();
					yield return _showChunkTween.WaitForCompletion();
				}
			}
		}

		// Clearing the handle here makes IsProcessing false after a full reveal.
		_showDialogCoroutine = null;
	}
	
	private float GetDelayFromEntry(string entry)
	{
		if (entry == "<a>") return DelayA;
		if (entry == "<b>") return DelayB;
		if (entry == "<c>") return DelayC;
		return 0f;
	}

	private CanvasGroup[] FillLines(string[][] entries)
	{
		var result = new List<CanvasGroup>();
		
		for (int i = 0; i < entries.Length; i++)
		{
			var line = new GameObject("Line " + i);
			line.transform.SetParent(_textPanel.transform);
			line.transform.localScale = Vector3.one;
			var hgl = line.AddComponent<HorizontalLayoutGroup>();
			hgl.childAlignment = TextAnchor.MiddleCenter;
			hgl.childForceExpandHeight = false;
			hgl.childForceExpandWidth = false;

			TMPro.TextMeshProUGUI lastText = null;
			for(int j = 0; j < entries[i].Length; j++)
			{
				string en = entries[i][j];
				if(Regex.IsMatch(en, TagsPattern)) continue;
				
				var messageGo = Instantiate(_textMessagePrefab);
				messageGo.name = "Message " + j;
				messageGo.transform.SetParent(line.transform);
				messageGo.transform.localScale = Vector3.one;
				
				var txt = messageGo.GetComponent<TMPro.TextMeshProUGUI>();

                var canvasGroup = messageGo.GetComponent<CanvasGroup>();
                    canvasGroup.alpha = 0;
				
				if(lastText != null)
				{
					// A chunk followed by another on the same row gets " \r" appended.
					lastText.text += " \r";
				}
				
				txt.text = en;
				lastText = txt;
				result.Add(canvasGroup);
			}
		}

		// The first chunk starts visible; all other chunks wait for the reveal.
		if(result.Count > 0) result[0].alpha = 1f;
		return result.ToArray();
	}

	/// <summary>
	/// Completes the running chunk tween and stops the reveal coroutine, leaving any chunk not yet
	/// reached at alpha 0.
	/// </summary>
	private void StopDialogShow()
	{
		if(_showChunkTween != null)
		{
			_showChunkTween.Kill(true);
			_showChunkTween = null;
		}

		if(_showDialogCoroutine != null)
		{
			StopCoroutine(_showDialogCoroutine);
			_showDialogCoroutine = null;
		}
	}
}
