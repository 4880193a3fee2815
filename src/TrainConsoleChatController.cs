/*
 * Runs an in-game chat console. Localization terms are parsed into dialog trees, handed to contact
 * rows, revealed as background progress reaches each dialog's start percent, and played message by
 * message with up to two reply choices. TrainConsoleChat is the singleton hub: it parses and
 * groups the terms once, gives each dialog to the contact at its person index, keeps the unvisited
 * count and switches between the contact list and a chat page. Each TrainConsoleChatContact runs
 * coroutines that wait for progress and then feed messages into its TrainConsoleChatPage, which
 * spawns bubbles and scrolls. Played dialogs and lost connections are written to the save's
 * persistent ints, which filter terms and contacts on later loads. TrainBakedObjectState stands
 * apart and records one object's active flag and position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UI.Modals;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityExtensions;

/// <summary>
/// Singleton controller for the chat section. Contacts reach it through Instance, so Awake must run
/// before any contact's Start or coroutine uses it.
/// </summary>
public class TrainConsoleChat : MonoBehaviour
{
    /// <summary>
    /// Count of contacts that came online and whose dialog has not been opened. Contacts raise it
    /// when they go online and lower it when a dialog starts playing.
    /// </summary>
    private int _unvisitedDialogs;
    [SerializeField] private CanvasGroup _contactList = null;
    [SerializeField] private GameObject _chatContactPrefab = null;
    [SerializeField] private GameObject _chatContactPagePrefab = null;

    [MustBeAssigned]
    public GameObject DefaultActiveButton = null;
    [Space(20)]
    public GameObject InShort = null;
    public GameObject InLong = null;
    public GameObject OutShort = null;
    public GameObject OutLong = null;
    public GameObject OfflineBox = null;
    [Space]
    public Color OnlineStatusColor;
    public Color OfflineStatusColor;
    public Color ContactEnabledColor;
    public Color ContactDisabledColor;
    public Color NoConnectionColor;
    [Space]
    public Sound NewMessageSound;
    public Sound OfflineSound;

    [Space]
    [TermsPopup]
    public string OnlineStatusTerm;
    [TermsPopup]
    public string OfflineStatusTerm;

    /// <summary>
    /// Static, so the terms are parsed once and kept across scene loads. Availability is still
    /// filtered per scene in SetDialogsToChatContacts.
    /// </summary>
    private static TrainConsoleDialogTerm[] Terms;
    /// <summary>
    /// Child contacts in hierarchy order. A dialog's person id indexes this array directly, so the
    /// child order must match the ids used in the terms.
    /// </summary>
    private TrainConsoleChatContact[] _contacts;
    private TrainConsolePanel _console;
    private TrainConsole _iconsProvider;
    /// <summary>
    /// Page canvas opened last, hidden again when the default page is restored.
    /// </summary>
    private CanvasGroup _latestCanvas;

    public int UnvisitedDialogs
    {
        get { return _unvisitedDialogs; }
        // The exclamation icon follows only the transitions between zero and non-zero. For
        // example, 0→2 sets it, 2→1 leaves it, and 1→0 removes it, while the chat blink is
        // refreshed on every set.
        set
        {
            if (_unvisitedDialogs == 0 && value > 0)
            {	
				_iconsProvider.Icons.SetIcon(Icon.Exclamation, false, true);
            }
            else if (_unvisitedDialogs > 0 && value == 0)
            {	
				_iconsProvider.Icons.RemoveIcon(Icon.Exclamation);	
            }

            _unvisitedDialogs = value;

            _console.BlinkChat = _unvisitedDialogs > 0;
        }
    }

    public static TrainConsoleChat Instance { get; private set; }
    
    private void Awake()
    {
        Instance = this;

        // Terms survive between instances, so only the first Awake pays for parsing.
        if (Terms == null)
        {
            Terms = LoadAllTerms();
        }
        
        _contacts = GetComponentsInChildren<TrainConsoleChatContact>();
		_console = GetComponentInParent<TrainConsolePanel>();
		_iconsProvider = GetComponentInParent<TrainConsole>();
    }

    private void Start()
    {
        // Deferred to Start so every contact has run Awake before dialogs and their coroutines are
        // given out.
        SetDialogsToChatContacts();
    }

    private void OnEnable()
    {
        _console.PageChanged += SetDefaultPage;
    }

    private void OnDisable()
    {
        _console.PageChanged -= SetDefaultPage;
    }

    public static TrainConsoleDialogTerm[] LoadAllTerms()
    {
        LocalizationManager.UpdateSources();
        // Only terms whose key starts with "ConsoleDialog" are kept, and each one is parsed into a
        // TrainConsoleDialogTerm. Sources[0] assumes the first localization source holds them.
        return LocalizationManager.Sources[0].GetTermsList().Where(s => s.StartsWith("ConsoleDialog")).Select(t => new TrainConsoleDialogTerm(t)).ToArray();
    }

    /// <summary>
    /// Builds one dialog tree per dialog id from the terms valid in the current scene and not yet
    /// played, then gives each tree to its contact.
    /// </summary>
    private void SetDialogsToChatContacts()
    {
        // Sorting by group and then message id before grouping keeps the messages of each group in
        // order inside every dialog.
        foreach (IGrouping<int, TrainConsoleDialogTerm> group in Terms.Where(t => t.IsAvailable(SceneControlManager.CurrentSceneNumber)).OrderBy(d => d.MessageGroupId).ThenBy(d => d.MessageId).GroupBy(d => d.DialogId))
        {
            // Keyed by message group id, so variant terms can look up the group they lead to while
            // the tree is built.
            Dictionary<int, TrainConsoleDialogTerm[]> messageGroups = group.GroupBy(d => d.MessageGroupId).ToDictionary(d => d.Key, v => v.ToArray());
            // messageGroups.First() supplies the opening group, and the constructor builds the
            // branches from there.
            TrainConsoleDialogEntry dialogEntry = new TrainConsoleDialogEntry(messageGroups, messageGroups.First().Value);
            _contacts[dialogEntry.ContactId].SetDialog(dialogEntry);
        }
    }
    
    /// <summary>
    /// Hides the contact list, shows the clicked contact's page and starts or resumes its dialog.
    /// It also starts the watcher that restores the list when the close input arrives.
    /// </summary>
    public void ContactNameClicked(TrainConsoleChatContact contact)
    {
        MyUI.SetCanvasState(_contactList, false);
        
        _latestCanvas = contact.ChatPage.GetComponent<CanvasGroup>();
        MyUI.SetCanvasState(_latestCanvas, true);
		
		contact.OnOpen();

        StartCoroutine(WhileNotMainPage());
    }

    /// <summary>
    /// Restores the contact list and hides the last opened page. It runs on every console page
    /// change and after the close input, and it clears the close lock that WhileNotMainPage sets.
    /// </summary>
    private void SetDefaultPage()
    {
        _console.CloseLocked = false;
        MyUI.SetCanvasState(_contactList, true);

        if (_latestCanvas != null)
        {
            MyUI.SetCanvasState(_latestCanvas, false);
        }
    }

    /// <summary>
    /// Locks the console from closing while a chat page is open and polls the close input each
    /// frame until it returns true.
    /// </summary>
    private IEnumerator WhileNotMainPage()
    {
        _console.CloseLocked = true;
        
        while (!GameManager.Input.CloseModal(false, false))
        {
            yield return null;
        }

        // The extra frame keeps the same close input from also acting on the console once the lock
        // is lifted.
        yield return null;
        SetDefaultPage();
    }
}

/// <summary>
/// One contact row. It owns a chat page and the coroutines that reveal the contact and play its
/// dialog tree.
/// </summary>
public class TrainConsoleChatContact : MonoBehaviour
{
    public TrainConsoleChatPage ChatPage;
    [Space(20)]
    [SerializeField] private Image _statusPoint = null;
    [SerializeField] private TextMeshProUGUI _statusText = null;
    [SerializeField] private TextMeshProUGUI _contactNameText = null;
    [SerializeField] [TermsPopup] private string _nameTerm = null;

    private TrainConsolePanel _panel;
    private Button _button;
    private TrainConsoleDialogEntry _dialogEntry;

    /// <summary>
    /// Set by the reply buttons' listeners, and polled and reset by PlayDialog.
    /// </summary>
    private bool _firstClicked;
    private bool _secondClicked;

    /// <summary>
    /// Keeps a second SetDialog call from starting a second detection coroutine.
    /// </summary>
    private bool _detectionStarted;
    /// <summary>
    /// Keeps reopening the page from starting a second PlayDialog while one is running.
    /// </summary>
    private bool _inPlay;
    
    private void Awake()
    {
        _button = GetComponent<Button>();
        CanvasGroup pageCanvas = ChatPage.GetComponent<CanvasGroup>();
        pageCanvas.alpha = 0;
        _panel = GetComponentInParent<TrainConsolePanel>();
        // The page is made invisible whenever the console changes page, separate from the
        // controller's canvas handling.
        _panel.PageChanged += () => pageCanvas.alpha = 0;
        _button.interactable = false;
    }
    
    private void Start()
    {
        // The key uses the last '/'-separated segment of the name term. It stores the scene number
        // in which this contact lost connection, with 0 or no entry meaning never.
        string saveKey = "ChatContact" + _nameTerm.Split('/').Last();
        int saveState = GameManager.Savegame.PersistentInts.ContainsKey(saveKey) ? GameManager.Savegame.PersistentInts[saveKey] : 0;
        // Example: connection saved as lost in scene 3. Scene 2 gives false and the contact works
        // normally, while scene 3 or 5 gives true, so the button and reply listeners are never
        // wired.
        bool alreadyLost = saveState > 0 && SceneControlManager.CurrentSceneNumber >= saveState;
        
        if (!alreadyLost)
        {
            _button.onClick.AddListener(() => TrainConsoleChat.Instance.ContactNameClicked(this));
            _contactNameText.text = ScriptLocalization.Get(_nameTerm, false, 0);
            ChatPage.FirstVariant.onClick.AddListener(() => _firstClicked = true);
            ChatPage.SecondVariant.onClick.AddListener(() => _secondClicked = true);
        }

        // Every contact starts offline. initial skips the offline animation, and alreadyLost shows
        // the no-connection state.
        SetOnlineStatus(false, true, alreadyLost);
    }

    public void OnOpen()
    {
        ChatPage.OnOpen();
        
        // A contact with no dialog, or whose dialog finished, opens only to show its history.
        if (_dialogEntry != null)
        {
            StartCoroutine(PlayDialog());
        }
    }

    public void SetDialog(TrainConsoleDialogEntry dialogEntry)
    {
        _dialogEntry = dialogEntry;
        StartCoroutine(DialogDetection());
    }

    /// <summary>
    /// Waits one frame, then until background progress reaches the dialog's start percent, and then
    /// puts the contact online, which raises the unvisited count.
    /// </summary>
    private IEnumerator DialogDetection()
    {
        if (_detectionStarted)
        {
            yield break;
        }
        _detectionStarted = true;
        
        yield return null;

        while (_dialogEntry.StartFrom > GameManager.Background.PercentsPassed)
        {
            yield return null;
        }
        
        SetOnlineStatus(true);
        
        while (!_panel.PanelShown)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Plays the dialog tree. Each node waits for its own start percent and shows its messages, and
    /// a node with choices waits for a click and moves to the chosen branch until a node without
    /// choices ends it.
    /// </summary>
    private IEnumerator PlayDialog()
    {
        if (_inPlay)
        {
            yield break;
        }

        _inPlay = true;
        
        // Marking the dialog as played makes IsAvailable reject its terms on later loads, so it is
        // not offered again.
        GameManager.Savegame.PersistentInts[_dialogEntry.DialogIdKey] = 1;
        TrainConsoleChat.Instance.UnvisitedDialogs--;

        while (_dialogEntry != null)
        {
            while (_dialogEntry.StartFrom > GameManager.Background.PercentsPassed)
            {
                yield return null;
            }
            
            // Reply buttons stay disabled while messages are shown, and selection parks on the
            // default button.
            ChatPage.FirstVariant.enabled = false;
            ChatPage.SecondVariant.enabled = false;
            
            EventSystem.current.SetSelectedGameObject(TrainConsoleChat.Instance.DefaultActiveButton);
            
            _firstClicked = false;
            _secondClicked = false;
            
            if (_dialogEntry != null && _dialogEntry.Messages != null)
            {
                foreach (TrainConsoleDialogMessage message in _dialogEntry.Messages)
                {
                    // A player reply while the panel is hidden gets an extra frame plus 1.5 s on
                    // top of the normal 0.5 s gap.
                    if (!_panel.PanelShown && message.FromPlayer)
                    {
                        yield return null;
                        yield return new WaitForSeconds(1.5f);
                    }

                    yield return new WaitForSeconds(0.5f);
                    // Single spaces become double spaces before display, so the page's
                    // length-based delay and short/long choice see the longer text.
                    yield return StartCoroutine(ChatPage.AddMessage(message.FromPlayer, message.Message.Replace(" ", "  ")));
                }
            }

            // A node with no choices ends the dialog. The contact goes offline, with the
            // connection marked lost if TrainController reports this dialog disabled.
            if (_dialogEntry.FirstOprion == null && _dialogEntry.SecondOprion == null)
            {
                SetOnlineStatus(false, connectionLost: TrainController.Instance.DialogDisabled(_dialogEntry.ContactId, _dialogEntry.DialogId));
            }
            else if (_dialogEntry.FirstOprion != null)
            {
                ChatPage.FirstVariantText.text = "1. " + _dialogEntry.FirstOprionText;
                ChatPage.FirstVariant.enabled = true;
                
                // The selection moves to the first reply only if the player has not moved it off
                // the default button meanwhile.
                if (EventSystem.current.currentSelectedGameObject == TrainConsoleChat.Instance.DefaultActiveButton)
                {
                    EventSystem.current.SetSelectedGameObject(ChatPage.FirstVariant.gameObject);
                }
                
				if (_dialogEntry.SecondOprion != null)
                {
					ChatPage.SecondVariantText.text = "2. " + _dialogEntry.SecondOprionText;
	                ChatPage.SecondVariant.enabled = true;
				}
                
                yield return StartCoroutine(MyUI.FadeCanvas(ChatPage.VariantsPanel, true, 0.5f, true));

                while (!_firstClicked && !_secondClicked)
                {
                    yield return null;
                }

                // Not awaited, so the next node's wait and messages begin while the panel fades
                // out.
                StartCoroutine(MyUI.FadeCanvas(ChatPage.VariantsPanel, false, 0.1f, true));

                // With both flags clear again, the next loop pass plays the chosen branch.
                _dialogEntry = _firstClicked ? _dialogEntry.FirstOprion : _dialogEntry.SecondOprion;
                _firstClicked = false;
                _secondClicked = false;

                continue;
            }

            _dialogEntry = null;
            _inPlay = false;
        }
    }

    /// <summary>
    /// Applies the online or offline look. Going online also makes the button clickable and raises
    /// the unvisited count. Going offline keeps the button clickable only if the page already has
    /// messages, so the history stays readable.
    /// </summary>
    private void SetOnlineStatus(bool isOnline, bool initial = false, bool connectionLost = false)
    {
        if (isOnline)
        {
            _button.interactable = true;
            TrainConsoleChat.Instance.UnvisitedDialogs++;
        }
        
        _statusPoint.color = GetStatusColor(isOnline);
        _statusText.color = GetStatusColor(isOnline);
        _statusText.text = GetStatusText(isOnline);
        _contactNameText.color = GetContactColor(isOnline);

        _button.interactable = isOnline || ChatPage.NotEmpty;

        // Lost connection blanks the name and shows the no-connection text and color. The current
        // scene is saved under the contact key unless a positive scene is already stored, so the
        // first loss is the one kept.
        if (connectionLost)
        {
            _contactNameText.text = string.Empty;
            _statusText.text = ScriptLocalization.Get("Main/NoConnection", false, 0);
            _statusText.color = TrainConsoleChat.Instance.NoConnectionColor;
            _statusPoint.color = TrainConsoleChat.Instance.NoConnectionColor;
            string saveKey = "ChatContact" + _nameTerm.Split('/').Last();
            bool shouldSave = !GameManager.Savegame.PersistentInts.ContainsKey(saveKey) || GameManager.Savegame.PersistentInts[saveKey] <= 0;
            
            if (shouldSave)
            {
                GameManager.Savegame.PersistentInts[saveKey] = SceneControlManager.CurrentSceneNumber;
            }
        }

        // The offline animation and notice run only for a change during play, not for the state
        // set up in Start.
        if (!isOnline && !initial)
        {
            ChatPage.MakeOffline();
        }
    }

    private Color GetStatusColor(bool status)
    {
        return status ? TrainConsoleChat.Instance.OnlineStatusColor : TrainConsoleChat.Instance.OfflineStatusColor;
    }
    
    private Color GetContactColor(bool status)
    {
        return status ? TrainConsoleChat.Instance.ContactEnabledColor : TrainConsoleChat.Instance.ContactDisabledColor;
    }
    
    private string GetStatusText(bool status)
    {
        return status ? ScriptLocalization.Get(TrainConsoleChat.Instance.OnlineStatusTerm, false, 0) : ScriptLocalization.Get(TrainConsoleChat.Instance.OfflineStatusTerm, false, 0);
    }
}

/// <summary>
/// A chat page: it spawns message bubbles under a scroll view, eases the view to the bottom and
/// shows reply options and the offline notice.
/// </summary>
public class TrainConsoleChatPage : MonoBehaviour
{
    [SerializeField]
    [MustBeAssigned]
    private ScrollRect _scrollpeRect = null;

    [MustBeAssigned]
    [SerializeField]
    private Transform _messagesParent = null;

    [SerializeField][Space]
    private Image _onlineStatusPoint = null;
    [SerializeField]
    private TextMeshProUGUI _contactNameText = null;
    
    [TermsPopup]
    [SerializeField]
    private string _contactNameTerm = null;

    public CanvasGroup VariantsPanel;
    [Space]
    public Button FirstVariant;
    public TextMeshProUGUI FirstVariantText;
    [Space]
    public Button SecondVariant;
    public TextMeshProUGUI SecondVariantText;

    /// <summary>
    /// Set by the first added message, and read by the contact to keep its button clickable after
    /// going offline.
    /// </summary>
    [HideInInspector]
    public bool NotEmpty;
    
    private TrainConsoleChat _controller;
 
    private void Awake()
    {
        FirstVariantText.text = string.Empty;
        SecondVariantText.text = string.Empty;
        VariantsPanel.alpha = 0;

        _controller = GetComponentInParent<TrainConsoleChat>();
    }

    private void Start()
    {
        _contactNameText.text = ScriptLocalization.Get(_contactNameTerm, false, 0);
    }

    public void OnOpen()
    {
        // A normalized position of 0 is the bottom of the scroll view, where the newest messages
        // are.
        _scrollpeRect.verticalNormalizedPosition = 0;
    }
    
    /// <summary>
    /// Waits a typing delay of 0.02 s per character (a 40-character message waits 0.8 s), then
    /// spawns the matching bubble and scrolls down. Callers yield on it, so messages appear one
    /// after another.
    /// </summary>
    public IEnumerator AddMessage(bool fromPlayer, string message)
    {
        NotEmpty = true;
        // A message is short when its longest line has at most 15 characters. Example: "Hi\nHow
        // are you?" has lines of 2 and 12, so it is short.
        bool isShort = message.Split('\n').Max(s => s.Length) <= 15;
        
        yield return new WaitForSeconds(message.Length * 0.02f);
        // Player messages use the outgoing bubbles; others use incoming ones.
        GameObject messageBox = Instantiate(!fromPlayer ? (isShort ? _controller.InShort : _controller.InLong) : (isShort ? _controller.OutShort : _controller.OutLong));
        messageBox.transform.SetParent(_messagesParent);
        // The scale is reset after reparenting so the bubble is not sized by the parent's
        // transform.
        messageBox.transform.localScale = Vector3.one;
        TextMeshProUGUI messageBoxText = messageBox.GetComponentInChildren<TextMeshProUGUI>();
        messageBoxText.text = message;

        if (!fromPlayer)
        {
            GameManager.Audio.Play(_controller.NewMessageSound, 1f, 1f, false);
        }

        yield return StartCoroutine(ScrollDown());
    }

    private IEnumerator AddOfflineMessage()
    {
        SetOfflineMessage();
        GameManager.Audio.Play(_controller.OfflineSound, 1f, 1f, false);
        yield return StartCoroutine(ScrollDown());
    }

    private void SetOfflineMessage()
    {
        GameObject messageBox = Instantiate(_controller.OfflineBox);
        messageBox.transform.SetParent(_messagesParent);
        messageBox.transform.localScale = Vector3.one;
        TextMeshProUGUI messageBoxText = messageBox.GetComponentInChildren<TextMeshProUGUI>();
        // Uses the first word of the page's contact name, followed by the localized offline
        // phrase.
        messageBoxText.text = _contactNameText.text.Split(' ')[0] + " " + ScriptLocalization.Main.IsOffline;
    }

    /// <summary>
    /// Lerps toward the bottom with a factor that reaches 1 after about 0.5 s, then snaps to 0 so
    /// rounding cannot leave a gap.
    /// </summary>
    private IEnumerator ScrollDown()
    {
        float elapsed = 0;
        
        while (elapsed <= 0.5f)
        {
            elapsed += Time.deltaTime;
            _scrollpeRect.verticalNormalizedPosition = Mathf.Lerp(_scrollpeRect.verticalNormalizedPosition, 0, elapsed / 0.5f);
            yield return null;
        }

        _scrollpeRect.verticalNormalizedPosition = 0;
    }

    public void MakeOffline()
    {
        StartCoroutine(MakeOfflineAnimation());
    }

    /// <summary>
    /// The loop runs once: offline color for 0.4 s, online for 0.4 s, then offline for good. After
    /// that it adds the offline notice.
    /// </summary>
    private IEnumerator MakeOfflineAnimation()
    {
        int count = 0;

        while (count < 1)
        {
            count++;
            _onlineStatusPoint.color = _controller.OfflineStatusColor;
            yield return new WaitForSeconds(0.4f);
            _onlineStatusPoint.color = _controller.OnlineStatusColor;
            yield return new WaitForSeconds(0.4f);
        }

        _onlineStatusPoint.color = _controller.OfflineStatusColor;
        _contactNameText.color = _controller.OfflineStatusColor;
        StartCoroutine(AddOfflineMessage());
    }
}

/// <summary>
/// One node of a dialog tree: the messages shown in order, plus up to two reply choices that each
/// lead to another node.
/// </summary>
[System.Serializable]
public class TrainConsoleDialogEntry
{
    public int DialogId;
    public string DialogIdKey;
    public int ContactId;
    public float StartFrom;

    [System.NonSerialized]
    public bool Played;

    public TrainConsoleDialogMessage[] Messages;
    
    public string FirstOprionText;
    public TrainConsoleDialogEntry FirstOprion;
    public string SecondOprionText;
    public TrainConsoleDialogEntry SecondOprion;

    /// <summary>
    /// Built recursively: each variant term's MessageId names the message group its branch starts
    /// from, so a whole tree is built when the root is constructed. A MessageId with no matching
    /// group throws KeyNotFoundException.
    /// </summary>
    public TrainConsoleDialogEntry(Dictionary<int, TrainConsoleDialogTerm[]> messageGroups, TrainConsoleDialogTerm[] currentGroup)
    {
        // The node's contact, start percent and dialog id come from the first term of its group.
        TrainConsoleDialogTerm info = currentGroup.First();
        ContactId = info.PersonId;
        StartFrom = info.GetStartFromPercent(SceneControlManager.CurrentSceneNumber);
        DialogId = info.DialogId;
        DialogIdKey = info.DialogIdKey;
        List<TrainConsoleDialogMessage> messages = new List<TrainConsoleDialogMessage>();

        foreach (TrainConsoleDialogTerm message in currentGroup)
        {
            // The localized text serves as the message body or the reply label, depending on the
            // term's mark.
            string term = ScriptLocalization.Get(message.Term, false, 0);
            
            if (message.MessageType == DialogTermType.MessageToPlayer)
            {
                messages.Add(new TrainConsoleDialogMessage(term, false));
            }
            else if (message.MessageType == DialogTermType.MessageFromPlayer)
            {
                messages.Add(new TrainConsoleDialogMessage(term, true));
            }
            else
            {
                TrainConsoleDialogEntry next = new TrainConsoleDialogEntry(messageGroups, messageGroups[message.MessageId]);

                if (message.MessageType == DialogTermType.FirstVariant)
                {
                    FirstOprion = next;
                    FirstOprionText = term;
                }

                if (message.MessageType == DialogTermType.SecondVariant)
                {
                    SecondOprion = next;
                    SecondOprionText = term;
                }
            }
        }

        Messages = messages.ToArray();
    }
}

/// <summary>
/// Immutable pair of display text and sender, where FromPlayer true means an outgoing bubble.
/// </summary>
public struct TrainConsoleDialogMessage
{
    private readonly bool _fromPlayer;
    private readonly string _message;

    public TrainConsoleDialogMessage(string message, bool fromPlayer)
    {
        _message = message;
        _fromPlayer = fromPlayer;
    }

    public bool FromPlayer
    {
        get { return _fromPlayer; }
    }

    public string Message
    {
        get { return _message; }
    }
}

/// <summary>
/// Metadata parsed from one localization key. The key carries scenes, ids, start percent and a mark
/// as separated numeric and text fields.
/// </summary>
public class TrainConsoleDialogTerm
{
    public string Term;
    
    public readonly int DialogId;
    public readonly int PersonId;
    public readonly int MessageGroupId;
    public readonly int MessageId;
    public readonly int FirstScene;
    public readonly int LastScene;
    public readonly int RawStartFromPercent;
    public readonly string MessageMark;
    public readonly string DialogIdKey;

    public TrainConsoleDialogTerm(string term)
    {
        Term = term;
        // Splits on both '/' and '_'. Example: "ConsoleDialog/2_4_7_1_30_0_5_<" gives scenes 2–4,
        // dialog 7, person 1, start 30, group 0, message 5 and mark "<". int.Parse throws if any
        // field is not a number.
        string[] parts = term.Split('/', '_');
        FirstScene = int.Parse(parts[1]);
        LastScene = int.Parse(parts[2]);
        DialogId = int.Parse(parts[3]);
        PersonId = int.Parse(parts[4]);
        RawStartFromPercent = int.Parse(parts[5]);
        MessageGroupId = int.Parse(parts[6]);
        MessageId = int.Parse(parts[7]);
        MessageMark = parts[8].Trim();
        DialogIdKey = "DialogId" + DialogId;
    }

    /// <summary>
    /// "&lt;" is an incoming message, "&gt;" a player message and "v1" the first reply. Any other
    /// mark counts as the second reply.
    /// </summary>
    public DialogTermType MessageType
    {
        get
        {
            if (MessageMark == "<")
            {
                return DialogTermType.MessageToPlayer;
            }
            if (MessageMark == ">")
            {
                return DialogTermType.MessageFromPlayer;
            }
            if (MessageMark == "v1")
            {
                return DialogTermType.FirstVariant;
            }

            return DialogTermType.SecondVariant;
        }
    }

    /// <summary>
    /// True when the scene lies in the term's inclusive range and its dialog has not been marked
    /// played in the save.
    /// </summary>
    public bool IsAvailable(int sceneNumber)
    {
        bool sceneValid = sceneNumber >= FirstScene && sceneNumber <= LastScene;
        if (!sceneValid)
        {
            return false;
        }

        bool dialogValid = GameManager.Savegame.PersistentInts.ContainsKey(DialogIdKey) && GameManager.Savegame.PersistentInts[DialogIdKey] > 0;
        return !dialogValid;
    }

    public int GetStartFromPercent(int sceneNumber)
    {
        // The stored percent applies only in the dialog's first scene. In later scenes of the
        // range it returns 1, so the dialog starts once progress reaches 1.
        return sceneNumber == FirstScene ? RawStartFromPercent : 1;
    }
}

/// <summary>
/// Snapshot of an object's active state and position.
/// </summary>
[System.Serializable]
public class TrainBakedObjectState
{
    public Transform Object;
    public bool IsEnabled;
    public Vector3 Position;

    public TrainBakedObjectState(Transform obj)
    {
        Object = obj;
        IsEnabled = obj.gameObject.activeSelf;
        var rect = obj as RectTransform;
        // RectTransforms store their anchored position converted to Vector3, and other transforms
        // store their world position.
        Position = rect != null ? ExtensionsVectors.ToVector3(rect.anchoredPosition) : obj.position;
    }
}
