/*
 * Coordinates one passenger object. Awake gathers sibling components, adds an Interactive, resets
 * Z and creates the stats and dialog popups. Start removes the passenger when its save entry is
 * missing or dead, unless ShowAllPassangers is set. While enabled, it relays the requirements
 * system's death, near-death and hunger events to ChatterManager. Setting IsDead to true runs the
 * death sequence, which disables the dialog, starts the body search and marks the save entry dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityQuery;

namespace Passangers
{
    /// <summary>
    /// These attributes make Unity add the listed components, so the GetComponent calls in Awake
    /// and in sibling scripts find them.
    /// </summary>
    [RequireComponent(typeof(PassangerRequirementsSystem), typeof(PassangerDeadBodySearch), typeof(Container))]
    [RequireComponent(typeof(SpriteRenderer), typeof(Animator))]
    public class PassangerController : MonoBehaviour
    {
        [DisplayInspector(true)] public PassangerInfo Info;

        /// <summary>
        /// Health under the requirements system's critical level, or dead.
        /// </summary>
        public bool CriticallyInjured => _requirements.Health < PassangerRequirementsSystem.CriticalHealthLevel || IsDead;
        public DialogCanvas DialogWindow { get; private set; }
        public PassangerStatsPopup StatsPopup { get; private set; }
        public Animator Animator { get; private set; }

        private PassangerRequirementsSystem _requirements;
        private PassangerDeadBodySearch _bodySearch;
        private bool _isDead;

        private void Awake()
        {
            Animator = GetComponent<Animator>();
            _bodySearch = GetComponent<PassangerDeadBodySearch>();
            _requirements = GetComponent<PassangerRequirementsSystem>();

            gameObject.AddComponent<Interactive>();
            // Only Z is changed, to 0; X and Y are kept.
            transform.position = transform.position.SetZ(0);

            // Both popups are created in Awake so they already exist when
            // PassangerRequirementsSystem.Start writes Health and Hunger into StatsPopup.
            StatsPopup = PassangerStatsPopup.Create(transform, Info);
            DialogWindow = GameManager.Interface.References.CreateDialogPopup(transform);
        }

        private void Start()
        {
            StartCoroutine(AnimationsController());

            // The save entry is looked up by the GameObject name, so the scene object's name must
            // match the saved passenger name.
            var saveState = GameManager.Items.GetPassanger(name);

            // With ShowAllPassangers on, no passenger is hidden here, even one without a save
            // entry.
            if (saveState == null || saveState.IsDead)
                if (!GameManager.GlobalSettings.ShowAllPassangers)
                    HidePassanger();
        }

        private void OnEnable()
        {
            // _requirements is assigned in Awake, which runs before OnEnable, so subscribing here
            // is valid; OnDisable removes the same handlers.
            _requirements.OnDead += NotifyOnDead;
            _requirements.OnNearDeath += NotifyOnNearDead;
            _requirements.OnHunger += NotifyOnHunger;
        }

        private void OnDisable()
        {
            _requirements.OnDead -= NotifyOnDead;
            _requirements.OnNearDeath -= NotifyOnNearDead;
            _requirements.OnHunger -= NotifyOnHunger;
        }

        private void NotifyOnDead() => ChatterManager.Instance.OnDead(this);
        private void NotifyOnNearDead() => ChatterManager.Instance.OnEvent(this, ChatterEventType.NearDeath);

        /// <summary>
        /// Chatter is raised only when hunger starts; the false event sent when hunger recovers is
        /// ignored.
        /// </summary>
        private void NotifyOnHunger(bool hungry)
        {
            if (hungry)
                ChatterManager.Instance.OnEvent(this, ChatterEventType.Hunger);
        }

        public bool IsDead
        {
            get => _isDead;
            // Setting false only stores the flag. Setting true runs the whole sequence again on
            // each assignment, including starting another body-search coroutine.
            set
            {
                _isDead = value;

                if (!value) return;

                DialogWindow.DisableSystem();

                TeldaliaBox.MyLogger.LogIt($"Passanger {name} is dead");
                
                StartCoroutine(_bodySearch.EnableBodySearch());

                // With ShowAllPassangers off, Start already removed passengers without a save
                // entry, so a passenger that lived long enough to die here has one.
                if(!GameManager.GlobalSettings.ShowAllPassangers)
                    GameManager.Items.GetPassanger(name).IsDead = true;
            }
        }

        /// <summary>
        /// The popups are separate objects, so each one is destroyed explicitly; the dialog is
        /// removed through its parent object.
        /// </summary>
        public void HidePassanger()
        {
            Destroy(StatsPopup.gameObject);
            Destroy(DialogWindow.transform.parent.gameObject);
            Destroy(gameObject);
        }

        /// <summary>
        /// Waits 5–10 s, then plays state "01" every 5–10 s. IsDead is checked after each wait, so
        /// the loop ends at the first check after death.
        /// </summary>
        private IEnumerator AnimationsController()
        {
            yield return new WaitForSeconds(Random.Range(5f, 10f));
            
            while (!IsDead)
            {
                Animator.Play("01");
                yield return new WaitForSeconds(Random.Range(5f, 10f));
            }
        }
    }
}
