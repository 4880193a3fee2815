/*
 * Makes a dead passenger searchable. EnableBodySearch is started by PassangerController.IsDead. It
 * plays the death animation, freezes the animator after a second, enables a repetitive interactive
 * trigger, makes the Container listen on key 5 and attaches a progress bar above the body. Each
 * interaction advances the bar. When the bar finishes, listeners on key 5 are notified, the
 * trigger is disabled, the Interactive fades out and a sound plays.
 */
using System.Collections;
using UnityEngine;
using UnityQuery;

namespace Passangers
{
    public class PassangerDeadBodySearch : MonoBehaviour, IInteractive
    {
        [SerializeField, MustBeAssigned] private Sound _bodySearchSound;
        
        private InteractiveTrigger _trigger;
        private ProgressLine _progressBar;
        private PassangerController _controller;
        private bool _bodySearched;

        private void Start()
        {
            // EnableBodySearch and ReadyToInteract both read _controller, which is set here.
            _controller = GetComponent<PassangerController>();
        }

        public IEnumerator EnableBodySearch()
        {
            _controller.Animator.Play(GameManager.AnimHash.Dead);
            yield return new WaitForSeconds(1f);
            // Disabling the animator after the one-second wait keeps the current dead frame on
            // screen.
            _controller.Animator.enabled = false;

            _trigger = gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);

            var container = GetComponent<Container>();
            // The listen key must equal the key passed to NotifyListeners in the Finished handler
            // below.
            container.ListenKey = 5;
            container.Listener = true;
            
            _progressBar = Instantiate(GameManager.Interface.References.ProgressLine)
                .GetComponent<ProgressLine>();

            _progressBar.transform.SetParent(transform);
            _progressBar.transform.localPosition = Vector3.zero.OffsetY(1);

            _progressBar.Finished += () =>
            {
                _trigger.NotifyListeners(5);
                _trigger.Disable();
                _bodySearched = true;
                GetComponent<Interactive>().FadeOut(0.3f, false);

                GameManager.Audio.Play(_bodySearchSound, 1, 1, false);
            };
        }

        /// <summary>
        /// Interaction is offered only between death and the end of the search.
        /// </summary>
        public bool ReadyToInteract => _controller.IsDead && !_bodySearched;

        /// <summary>
        /// Each interaction adds 15; if the bar finishes at 100, seven interactions are needed
        /// (6×15 = 90, 7×15 = 105). Interactions before the bar exists do nothing.
        /// </summary>
        public void OnInteracted()
        {
            if(_progressBar != null)
                _progressBar.ProgressPercents += 15;
        }
    }
}
