/*
 * World-space panel for one passenger. Create instantiates the prefab and Initialize fills in the
 * follow target, photo, localized name and profession, reward badges and injured icon. Two canvas
 * groups alternate: _statsPanel starts visible and _mainPanel starts transparent. Show fades the
 * stats out and the main panel in; Hide reverses this, or with full set fades both out and blocks
 * every later Show and Hide. Health and Hunger map 0–100 onto bar fills, and the status icons fade
 * in and out through TweakStatImage.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityQuery;
using UnityQuery.Controllers.UI;

namespace Passangers
{
    public class PassangerStatsPopup : MonoBehaviour
    {
        /// <summary>
        /// The value is clamped to 0–100 whatever MaxHealth is, so fill is value/100: 45 gives 0.45
        /// and 120 gives 1.
        /// </summary>
        public float Health
        {
            get => _health;
            set
            {
                _health = Mathf.Clamp(value, 0, 100);
                var fill = _health / 100f;

                _healthBar.fillAmount = fill;
            }
        }

        public float Hunger
        {
            get => _hunger;
            set
            {
                _hunger = Mathf.Clamp(value, 0, 100);
                var fill = _hunger / 100f;

                _hungerBar.fillAmount = fill;
                
                // The hunger icon is shown only when hunger is zero, and this is recomputed on
                // every set.
                HungerShowed = Mathf.Approximately(_hunger, 0);
            }
        }

        /// <summary>
        /// Each icon setter returns early when the state is unchanged, so the values written every
        /// 0.2 s by the requirements system do not restart fades.
        /// </summary>
        public bool LungsShowed
        {
            set
            {
                if(_lungsImage.gameObject.activeSelf == value)
                    return;
                
                _lungsImage.gameObject.SetActive(value);
                TweakStatImage(_statLungs, value);
            }
        }

        public bool InjuredShowed
        {
            set
            {
                if(_injuredImage.gameObject.activeSelf == value)
                    return;
                
                _injuredImage.gameObject.SetActive(value);
                TweakStatImage(_statInjured, value);
            }
        }

        private bool HungerShowed
        {
            set
            {
                if(_hungerImage.gameObject.activeSelf == value)
                    return;
                
                _hungerImage.gameObject.SetActive(value);
                TweakStatImage(_statFood, value);
            }
        }
        
        [SerializeField, MustBeAssigned] private UIFollow _follow;
        [SerializeField, MustBeAssigned] private Canvas _canvas;

        [Separator("Info Panel"), SerializeField, MustBeAssigned] private Image _passengerPhoto; 
        [SerializeField, MustBeAssigned] private TextMeshProUGUI _passengerName;
        [SerializeField, MustBeAssigned] private TextMeshProUGUI _passengerProfession;

        [Space, SerializeField, MustBeAssigned] private Image _healthBar;
        [SerializeField, MustBeAssigned] private Image _hungerBar;

        [Space, SerializeField, MustBeAssigned] private Image _injuredImage;
        [SerializeField, MustBeAssigned] private Image _lungsImage;
        [SerializeField, MustBeAssigned] private Image _hungerImage;

        [Separator("Rewards"), SerializeField, MustBeAssigned] private Image _moneyReward;
        [SerializeField, MustBeAssigned] private TextMeshProUGUI _moneyRewardText;
        [SerializeField, MustBeAssigned] private Image _hiddenReward;
        [SerializeField, MustBeAssigned] private Image _itemReward;
        [SerializeField, MustBeAssigned] private Image _itemRewardImage;
        [SerializeField, MustBeAssigned] private TextMeshProUGUI _itemRewardAmount;         
        
        [Separator("Status Icons"), SerializeField, MustBeAssigned] private CanvasGroup _statInjured;
        [SerializeField, MustBeAssigned] private CanvasGroup _statLungs;
        [SerializeField, MustBeAssigned] private CanvasGroup _statFood;
        
        [Separator("Panels"), SerializeField, MustBeAssigned] private CanvasGroup _mainPanel;
        [SerializeField, MustBeAssigned] private CanvasGroup _statsPanel;
 
        private float _health;
        private float _hunger;
        /// <summary>
        /// Once set by Hide(true), this stays true and makes later Show and Hide calls return at
        /// once.
        /// </summary>
        private bool _fullyHidden;

        /// <summary>
        /// Killing running tweens first stops an earlier fade-out's OnComplete from deactivating
        /// the icon after a new fade-in. The object is activated before fading in and deactivated
        /// only after a one-second fade-out finishes.
        /// </summary>
        private void TweakStatImage(CanvasGroup image, bool isOn)
        {
            image.DOKill();

            if (isOn)
                image.gameObject.SetActive(true);

            var tween = image.DOFade(isOn ? 1 : 0, 1);

            if (!isOn)
                tween.OnComplete(() => image.gameObject.SetActive(false));
        }

        /// <summary>
        /// The popup is not parented to the passenger; UIFollow tracks the passenger instead. The
        /// component is searched in children of the instance, and the instance is renamed after its
        /// passenger.
        /// </summary>
        public static PassangerStatsPopup Create(Transform parent, PassangerInfo info)
        {
            var go = Instantiate(GameManager.Interface.References.PassangerStatsPopup);
            GameManager.Interface.HandleScale(go);

            var controller = go.GetComponentInChildren<PassangerStatsPopup>();
            controller.Initialize(parent, info);
            controller.name = $"{parent.name} Stats Popup";
            
            return controller;
        }

        private void Initialize(Transform parent, PassangerInfo info)
        {
            _follow.ToFollow = parent;
            _follow.OffsetY = -1.2f;
            
            _passengerPhoto.sprite = info.Photo;
            _passengerName.text = info.Name.ToUpper();
            _passengerProfession.text = info.Profession.ToUpper();
            
            // Money and item badges appear only for rewards above zero; the hidden-reward badge is
            // always turned off.
            _moneyReward.gameObject.SetActive(info.Reward.MoneyReward > 0);
            if(info.Reward.MoneyReward > 0)
                _moneyRewardText.text = "$" + info.Reward.MoneyReward;
            _hiddenReward.gameObject.SetActive(false);
            _itemReward.gameObject.SetActive(info.Reward.Amount > 0);
            if (info.Reward.Amount > 0)
            {
                _itemRewardImage.sprite = info.Reward.ItemImage;
                _itemRewardAmount.text = "x" + info.Reward.Amount;
            }
            
            // For an active prefab, Awake runs inside Instantiate, so the icons are already off
            // and this only turns the injured icon on when needed.
            InjuredShowed = info.Injured;
        }

        /// <summary>
        /// Start state: main panel transparent, stats panel opaque, and every status icon and image
        /// inactive.
        /// </summary>
        private void Awake()
        {
            _mainPanel.alpha = 0;
            _statsPanel.alpha = 1;
            _statFood.gameObject.SetActive(false);
            _statInjured.gameObject.SetActive(false);
            _statLungs.gameObject.SetActive(false);
            _injuredImage.gameObject.SetActive(false);
            _lungsImage.gameObject.SetActive(false);
            _hungerImage.gameObject.SetActive(false);
        }

        private void Start()
        {
            // The canvas renders through the game camera on the foreground sorting layer at order
            // 95.
            _canvas.worldCamera = CameraManager.Camera;
            _canvas.sortingLayerName = GameManager.Layer.Foreground;
            _canvas.sortingOrder = 95;
            _canvas.planeDistance = 10;
        }

        /// <summary>
        /// The stats panel fades out over 0.2 s, then the main panel fades in over 0.5 s; the kills
        /// stop any earlier fades on these panels from fighting the new ones.
        /// </summary>
        public void Show()
        {
            if (_fullyHidden) return;

            _statsPanel.DOKill();
            _mainPanel.DOKill();
            
            _statsPanel.DOFade(0, 0.2f).OnComplete(() => _mainPanel.DOFade(1, 0.5f));
        }

        /// <summary>
        /// A normal hide fades the main panel out over 0.2 s and then the stats panel back in over
        /// 1 s. A full hide fades both out at the same time.
        /// </summary>
        public void Hide(bool full = false)
        {
            if(_fullyHidden) return;

            if (full)
                _fullyHidden = true;
            
            _statsPanel.DOKill();
            _mainPanel.DOKill();

            var tween = _mainPanel.DOFade(0, 0.2f);
            
            if(!full)
                tween.OnComplete(() => _statsPanel.DOFade(1, 1));
            else
                _statsPanel.DOFade(0, 1);
        }
    }
}
