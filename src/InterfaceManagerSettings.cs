/*
 * Asset that holds the prefabs and sprites of the interface and turns prefabs into ready
 * instances. Each Get* method goes through GetComponentGeneric, which instantiates the prefab,
 * parents it, activates it, runs GameManager.Interface.HandleScale on it and returns the requested
 * component. InterfaceManager calls these lazily from its properties. Icons builds a cached map
 * from Icon values to the sprite fields below, which InterfaceIconsManager reads when filling its
 * slots.
 */
using System.Collections.Generic;
using TeldaliaBox;
using UnityEngine;

/// <summary>
/// ScriptableObject для InterfaceManager.
/// Хранит префабы всех элементов и умеет выдавать готовые.
/// </summary>
[System.Serializable]
public class InterfaceManagerSettings : ScriptableObject
{
    public GameObject RegularText;

    [SerializeField]
    private GameObject _dialogPopupCanvas;

    [SerializeField]
    private GameObject _passangersResultPanel;

    [SerializeField]
    private GameObject _shopPopup;

    public GameObject PassangerStatsPopup;

    public GameObject FinalGO;

    public GameObject GlobalFader;

    [Tooltip("Компонент для отображения названия и описания станции на начале уровня")]
    public GameObject LevelInfoPanel;

    [Tooltip("Отображает иконки потребностей в интерфейсе")]
    public GameObject IconsManager;

    [Tooltip("Всплывающее окошко для вывода предметов 'текст-цена' или отдельных коротких сообщений")]
    public GameObject PopupText;

    [Tooltip("Заполняющийся индикатор, когда нужно нажать действие несколько раз")]
    public GameObject ProgressLine;

    [Tooltip("Компонент для отрисовки линий")]
    public GameObject Liine;

    [Tooltip("Представляет меню, открываемое при нажатии Esc во время игры")]
    public GameObject PauseMenu;

    public Texture2D Cursor;
    public Sprite CursorSprite;

    [Space(20)] 
    public Sprite IconExclamation;
    public Sprite IconDialogue;
    public Sprite IconHunger;
    public Sprite IconIllness;

    [Space]
    public GameObject[] Notes;
    public GameObject NoteSimple;
    public GameObject NoteImageBased;
    public GameObject NoteChat;
    public GameObject NoteChatMessageRight;
    public GameObject NoteChatMessageLeft;

    /// <summary>
    /// This dialog canvas should, for example whose who had a talk,
    /// not InputInfo or somebody else; it will use parent for positioning
    /// </summary>
    public DialogCanvas CreateDialogPopup(Transform parent)
    {
        // The instance is not parented; it is named after the followed transform and positioned
        // through UIFollow one unit above it.
        var canvas = Instantiate(_dialogPopupCanvas);
        canvas.name = parent.name;

        var positioning = canvas.GetComponentInChildren<UIFollow>();
        positioning.OffsetY = 1;
        positioning.ToFollow = parent;
        // Positions the popup immediately, so it does not show at the prefab's default location
        // first.
        positioning.UpdatePosition();

        GameManager.Interface.HandleScale(canvas);

        // Searches the instance's children and returns null if no DialogCanvas is present.
        return canvas.GetComponentInChildren<DialogCanvas>();
    }

    /// <summary>
    /// Get a reference of non-interactable icins manager component
    /// </summary>
    public InterfaceIconsManager GetInterfaceIconsManager(Transform parent)
    {
        // InterfaceManager passes null here, so the icons manager ends up at the scene root.
        return GetComponentGeneric<InterfaceIconsManager>(IconsManager, parent);
    }

    /// <summary>
    /// Поп-ап с текущем значением, например, когда выводится плюс или минус один предмет.
    /// </summary>
    public PopupText GetPopupText(Transform parent)
    {
        return GetComponentGeneric<PopupText>(PopupText, parent);
    }
    
    public PassangersResultController GetPassangersResultPanel(Transform parent)
    {
        return GetComponentGeneric<PassangersResultController>(_passangersResultPanel, parent);
    }

    public ShopController GetShopController(Transform parent)
    {
        return GetComponentGeneric<ShopController>(_shopPopup, parent);
    }

    public GlobalFader GetGlobalFader(Transform parent)
    {
        // The fader starts fully opaque; InterfaceManager.Awake sets the same value again.
        var comp = GetComponentGeneric<GlobalFader>(GlobalFader, parent);
        comp.Value = 1;
        return comp;
    }

    public PauseMenu GetPauseMenu(Transform parent)
    {
        return GetComponentGeneric<PauseMenu>(PauseMenu, parent);
    }

    public LevelInfoPanel GetLevelInfoPanel(Transform parent)
    {
        return GetComponentGeneric<LevelInfoPanel>(this.LevelInfoPanel, parent);
    }

    /// <summary>
    /// Built on first access and then cached. Sprite fields changed afterwards are not reflected in
    /// the map.
    /// </summary>
    private Dictionary<Icon, Sprite> _iconsBase;
    /// <summary>
    /// Мапинг типов иконок в спрайты
    /// </summary>
    public Dictionary<Icon, Sprite> Icons
    {
        get
        {
            if (_iconsBase == null)
            {
                _iconsBase = new Dictionary<Icon, Sprite>();
                // None maps to null, so looking it up does not throw but yields no sprite.
                _iconsBase.Add(Icon.None, null);
                _iconsBase.Add(Icon.Exclamation, IconExclamation);
                _iconsBase.Add(Icon.Dialogue, IconDialogue);
                _iconsBase.Add(Icon.Hunger, IconHunger);
                _iconsBase.Add(Icon.Illness, IconIllness);
            }

            return _iconsBase;
        }
    }

    private T GetComponentGeneric<T>(GameObject prefab, Transform parent) where T : Component
    {
        // Instantiate fails if the prefab field is empty.
        GameObject go = Instantiate(prefab);
        // Passing false keeps the prefab's local position, rotation and scale instead of its world
        // placement.
        go.transform.SetParent(parent, false);
        // Activates the instance in case the prefab asset is stored inactive.
        go.SetActive(true);

        GameManager.Interface.HandleScale(go);

        // Checks only the root object and returns null if the component is not there.
        return go.GetComponent<T>();
    }
}
