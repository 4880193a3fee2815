/*
 * Implements a readable note. Start loads the localized term, doubles its spaces and puts a
 * CodeSource code in place of a code tag. Interacting disables player input and builds one of four
 * UI layouts chosen by Type. A coroutine then waits for the modal close input, restores input,
 * notifies listeners with the code (0 without a CodeSource) and destroys the note. The first view
 * of a note that has a code animates it away instead of destroying it at once. _note blocks
 * opening a second copy.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class Note : MonoBehaviour, IInteractive
{
    public enum NoteType
    {
        Image, TextNote, SimpleText,
        [HideInInspector]Chat
    }

    [FormerlySerializedAs("NotePaper")]
    public GameObject NoteObject;
    public NoteType Type = NoteType.TextNote;
    public Sprite NoteImage;
    [TermsPopup]
    [SerializeField]private string _usedTerm;
    
    private GameObject _note;
    private string _noteText;
    private bool _firstView = true;


    void Awake()
    {
        // The text is set from _usedTerm in Start, so any Localize component found here is logged
        // and destroyed.
        var localize = GetComponent<Localize>();
        if (localize != null)
        {
            Debug.LogError(name + " caused: Localize is detected", this);
            Destroy(localize);
        }
    }

    
    void Start()
    {
        gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);

        // Each single space becomes two, so "A B" turns into "A  B".
        _noteText = ScriptLocalization.Get(_usedTerm, false, 0).Replace(" ", "  ");
        if (_noteText.Contains("<code>"))
        {
            ReplaceCodeTag();
        }
    }
    
    public bool ReadyToInteract { get { return true; } }
    
    
    public void OnInteracted()
    {
        // Interaction is ignored while a note exists, including during the fade-out, because _note
        // is cleared only when that fade completes.
        if (_note != null)
            return;
        
        GameManager.Player.InputDisabled = true;
        
        CreateNote();

        StartCoroutine(RemoveOnAction());
    }

    private IEnumerator RemoveOnAction()
    {
        // Close input is not polled during the first 0.2 s after the note opens.
        yield return new WaitForSeconds(0.2f);
        
        while (!GameManager.Input.CloseModal())
        {
            yield return null;
        }
        
        GameManager.Player.InputDisabled = false;
        var codeSource = GetComponent<CodeSource>();
        // int.Parse throws when the CodeSource code is not a number.
        gameObject.NotifyListeners( codeSource != null ? int.Parse(codeSource.Code) : 0);

        // Only the first view of a note with a code plays the write-off animation. Later views are
        // destroyed at once.
        if (codeSource != null && _firstView)
        {
            var text = _note.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            var image = _note.GetComponentInChildren<Image>();
            
            GameManager.Audio.Play(GameManager.References.WriteCodeSound);
            
            DOTween.To(()=> text.color.a, value => text.color = text.color.WithAlphaSetTo(value), 0f, 2f);
            // The image and text slide down by one screen height and shrink to half size over 2 s.
            // The note is destroyed when the image's 1.5 s fade completes, before those moves
            // finish.
            image.rectTransform.DOMoveY((image.rectTransform.position.y - Screen.height), 2f);
            text.rectTransform.DOMoveY((text.rectTransform.position.y - Screen.height), 2f);

            image.rectTransform.DOScale(Vector3.one*0.5f, 2f);
            text.rectTransform.DOScale(Vector3.one*0.5f, 2f);

            image.DOFade(0f, 1.5f).OnComplete(() =>
            {
                Destroy(_note);
                _note = null;
            });
        }
        else
        {
            Destroy(_note);
            _note = null;
        }

        _firstView = false;
    }

    private void ReplaceCodeTag()
    {
        var code = GetComponent<CodeSource>();
        const string delimiter = " ";
        // The code "472" becomes "4 7 2". Spaces were doubled before this replacement, so the code
        // keeps single spaces.
        var replace = string.Join(delimiter, code.Code.Select(c => c.ToString()).ToArray());
        _noteText = _noteText.Replace("<code>", replace);
    }

    // Создает заметку в зависимости от типа
    private void CreateNote()
    {
        if (Type == NoteType.SimpleText)
            _note = CreateSimpleTextNote();
        if (Type == NoteType.TextNote)
            _note = CreateTextNote();
        if (Type == NoteType.Image)
            _note = CreateImageNote();
        if (Type == NoteType.Chat)
            _note = CreateChatNote();

        // The four checks cover every NoteType value, so _note holds the new instance before
        // HandleScale receives it.
        GameManager.Interface.HandleScale(_note);
    }

    // Создает простой тестовую заметку, всегда сверху относительно объекта, к которому привязана заметка
    private GameObject CreateSimpleTextNote()
    {
        var note = Instantiate(GameManager.Interface.References.NoteSimple);
        var follow = note.GetComponentInChildren<UIFollow>();
        // The note floats 2 units above this object.
        follow.OffsetY = 2;
        follow.ToFollow = transform;
        var text = note.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        text.text = _noteText;
        return note;
    }


    // Создает простую текстовую заметку
    private GameObject CreateTextNote()
    {
        var note = Instantiate(NoteObject);
        var text = note.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        text.text = _noteText;
        return note;
    }

    // Создает заметку на основе изображения
    private GameObject CreateImageNote()
    {
        var note = Instantiate(GameManager.Interface.References.NoteImageBased);
        var image = note.GetComponentInChildren<Image>();
        image.sprite = NoteImage;
        return note;
    }

    // Создает заметку в виде чата/переговоров
    private GameObject CreateChatNote()
    {
        var note = Instantiate(GameManager.Interface.References.NoteChat);
        var context = note.GetComponentInChildren<VerticalLayoutGroup>().transform;

        // Because the pattern is a capture group, the tags stay in the result. "<L>Hi<R>Yo"
        // becomes "<L>", "Hi", "<R>", "Yo" once empty pieces are dropped.
        var msgs = Regex.Split(_noteText, "(<l>|<r>|<L>|<R>)").Select(s => s.Trim()).Where(s => !string.IsNullOrEmpty(s)).ToArray();
        // side stays -1 until the first tag, so any text before a tag is skipped.
        var side = -1;
        foreach (var msg in msgs)
        {
            if (msg.ToUpper() == "<L>")
            {
                side = 0;
            }
            else if (msg.ToUpper() == "<R>")
            {
                side = 1;
            }
            else
            {
                var m = msg.Trim();
                // Messages of a single character are skipped as well.
                if (side < 0 || m.Length <= 1)
                    continue;

                var msgNote = Instantiate(side == 0
                    ? GameManager.Interface.References.NoteChatMessageLeft
                    : GameManager.Interface.References.NoteChatMessageRight);
                // SetParent keeps the world transform by default, so the local scale is reset to
                // one to take the layout parent's scale.
                msgNote.transform.SetParent(context);
                msgNote.transform.localScale = Vector3.one;
                var text = msgNote.GetComponentInChildren<TMPro.TextMeshProUGUI>();
                text.text = m;
            }
        }

        return note;
    }
}
