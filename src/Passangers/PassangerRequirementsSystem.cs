/*
 * Simulates a passenger's health and hunger. Start restores values from the save entry or rolls
 * random starting values, then runs StateSystem. That loop ticks every 0.2 s, draining hunger and
 * draining health while the passenger is starving, injured or the vents are off, and raises
 * hunger, near-death and death events. The Health and Hunger setters clamp each value, mirror it
 * into the stats popup and the save state, and manage the exclamation icon. Players restore health
 * or hunger by interacting while holding a medkit or food.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityQuery;

namespace Passangers
{
    public class PassangerRequirementsSystem : MonoBehaviour, IInteractive, IInteractiveSelection
    {
        /// <summary>
        /// Comparisons use Health &lt; 20, so a passenger at exactly 20 counts as neither critical
        /// nor near death.
        /// </summary>
        public const int CriticalHealthLevel = 20;
        public float Health
        {
            get => _health;
            private set
            {
                // The value is clamped to [0, MaxHealth]. With MaxHealth 120, a medkit adding 100
                // at health 50 gives 120; the popup bar, which caps at 100, shows this as full.
                var clampedHealth = Mathf.Clamp(value, 0, GameManager.Instance.PassangersSettings.MaxHealth);

                // The new value is compared with the old one. Any rise or unchanged value, or a
                // dead passenger, removes the exclamation. A drop that ends below 20 sets it. A
                // drop that stays at 20 or above leaves it as it was.
                if (clampedHealth >= _health || _controller.IsDead)
                    _iconSystem.RemoveIcon(Icon.Exclamation);
                else if (clampedHealth < CriticalHealthLevel)
                    _iconSystem.SetIcon(Icon.Exclamation);

                _health = clampedHealth;

                _controller.StatsPopup.Health = _health; 
                // The save stores whole numbers by truncation, e.g. 37.9 is saved as 37.
                _saveState.Health = (int) _health;
                
                // For injured passengers, the injured icon shows only at 100 or below, so it hides
                // while health is between 100 and MaxHealth.
                if(_controller.Info.Injured)
                    _controller.StatsPopup.InjuredShowed = clampedHealth <= 100;
            }
        }
        public float Hunger
        {
            get => _hunger;
            private set
            {
                _hunger = Mathf.Clamp(value, 0, GameManager.Instance.PassangersSettings.MaxHunger);
                _controller.StatsPopup.Hunger = _hunger;
                _saveState.Hunger = (int) _hunger;
            }
        }

        /// <summary>
        /// PassangerController subscribes to these in OnEnable.
        /// </summary>
        public System.Action OnNearDeath;
        public System.Action OnDead;
        public System.Action<bool> OnHunger;

        /// <summary>
        /// Multiplies both per-tick drains: 0 freezes the stats and 2 doubles the drain.
        /// </summary>
        public float StatsDecreaseRaito = 1.0f;

        private float _health;
        private float _hunger;
        private PassangerController _controller;
        private PassangerSaveState _saveState;
        private IconsSystem _iconSystem;
        private TrainSystemVents _ventsSystem;

        private void Awake()
        {
            _controller = GetComponent<PassangerController>();
            _iconSystem = gameObject.GetOrAddComponent<IconsSystem>();
            // The vents system is found anywhere in the scene, and StateSystem reads its IsActive
            // on every tick.
            _ventsSystem = FindObjectOfType<TrainSystemVents>();
        }

        private void Start()
        {
            // The setters write into _saveState, so restoring must assign it before any Health or
            // Hunger assignment and before the first tick.
            RestorePassengerSaveState();

            StartCoroutine(StateSystem());
        }

        private void RestorePassengerSaveState()
        {
            _saveState = GameManager.Items.GetPassanger(name);

            if (_saveState == null)
            {
                if (!GameManager.GlobalSettings.ShowAllPassangers)
                    Debug.LogError($"{name} caused: No such passanger found", this);

                // A fresh state has FirstRoadPassed false, so the random start values below are
                // used, but they are not linked to any stored save entry.
                _saveState = new PassangerSaveState();
            }
                
            if (_saveState.FirstRoadPassed)
            {
                Health = _saveState.Health;
                Hunger = _saveState.Hunger;
            }
            else
            {
                // Random.Range with int arguments excludes the maximum: health is 40–49 when
                // injured at start, otherwise 90–99; hunger is exactly 40 when hungry at start,
                // otherwise 90–99.
                Health = _controller.Info.InjuredOnStart ? Random.Range(40, 50) : Random.Range(90, 100);
                Hunger = _controller.Info.HungerOnStart ? 40 : Random.Range(90, 100);
                _saveState.FirstRoadPassed = true;
            }
        }

        private IEnumerator StateSystem()
        {
            var updateRate = 0.2f;

            while (!_controller.IsDead)
            {
                yield return new WaitForSeconds(updateRate);

                var hungerDecrease = GameManager.Instance.PassangersSettings.HungerRate;
                var healthDecrease = 0f;

                // Starvation damage applies only once hunger has reached zero.
                if (Mathf.Approximately(Hunger, 0))
                    healthDecrease += GameManager.Instance.PassangersSettings.HungerDamageRate;

                if (_controller.Info.Injured)
                    healthDecrease += GameManager.Instance.PassangersSettings.InjuryDamageRate;

                if (!_ventsSystem.IsActive)
                    healthDecrease += GameManager.Instance.PassangersSettings.ChokeDamageRate;

                var oldHunger = Hunger;
                var oldHealth = Health;
                
                // Health changes before Hunger, so hunger that reaches zero on this tick causes
                // damage from the next tick on. Default example: starving, injured and vents off
                // gives (1.2+1.2+0.6)×0.2 = 0.6 health per tick. Hunger drops 0.7×0.2 = 0.14 per
                // tick, so full hunger of 100 lasts about 143 s.
                Health -= healthDecrease * updateRate * StatsDecreaseRaito;
                Hunger -= hungerDecrease * updateRate * StatsDecreaseRaito;
                
                _controller.StatsPopup.LungsShowed = !_ventsSystem.IsActive;

                // Hunger events fire only on transitions (old above zero to new zero, or old zero
                // to new above zero), and never once health is zero.
                if (Health > 0 && oldHunger > 0 && Mathf.Approximately(Hunger, 0))
                    OnHunger?.Invoke(true);
                else if (Health > 0 && Mathf.Approximately(oldHunger, 0) && Hunger > 0)
                    OnHunger?.Invoke(false);

                // Fires only when health crosses the threshold, e.g. from 20.3 to 19.7, not on
                // every tick below it.
                if (oldHealth > CriticalHealthLevel && Health < CriticalHealthLevel)
                    OnNearDeath?.Invoke();

                // Clamping lands exactly on 0, so this catches death. OnDead is invoked before
                // IsDead is set, so its handlers still see IsDead as false.
                if (Mathf.Approximately(Health, 0))
                {
                    OnDead?.Invoke();
                    _controller.IsDead = true;
                    _controller.StatsPopup.Hide(true);
                }
            }
            
            // Runs after death. The Health setter removes the exclamation icon because IsDead is
            // now true.
            Health = 0;
            Hunger = 0;
        }

        public bool IsActiveSelection => false;

        public void OnSelected()
        {
            if(_controller.IsDead) return;

            _controller.StatsPopup.Show();
        }

        public void OnUnselected() => _controller.StatsPopup.Hide();

        /// <summary>
        /// Interaction is offered only for living passengers and only when a medkit or food is in
        /// hand.
        /// </summary>
        public bool ReadyToInteract
        {
            get
            {
                if(_controller.IsDead) return false;

                var handTypeSelected = GameManager.Player.Hand.ItemType;
                return handTypeSelected == ItemType.MedKit || handTypeSelected == ItemType.Food;
            }
        }

        /// <summary>
        /// The held item is removed after the effect is applied; since one hand type is read, at
        /// most one branch applies.
        /// </summary>
        public void OnInteracted()
        {
            if (_controller.IsDead) return;
            
            var handTypeSelected = GameManager.Player.Hand.ItemType;

            if (handTypeSelected == ItemType.MedKit)
            {
                Health += GameManager.Instance.PassangersSettings.MedkitAdd;
                ChatterManager.Instance.OnEvent(_controller, ChatterEventType.OnHealed);
            }

            if (handTypeSelected == ItemType.Food)
            {
                Hunger += GameManager.Instance.PassangersSettings.FoodAdd;
                ChatterManager.Instance.OnEvent(_controller, ChatterEventType.OnFed);
            }

            GameManager.Player.Hand.RemoveItem();
        }
    }
}
