/*
 * Registers a passenger as boarded when its trigger listener reports NotificationKey. It fades the
 * Interactive out, adds the object name to GameManager.Items and, for notifications not coming
 * from loading, saves the game one second later.
 */
using UnityEngine;
using UnityQuery;

namespace Passangers
{
    public class PassangerToSeat : MonoBehaviour
    {
        public int NotificationKey;

        private InteractiveTriggerListener _listener;

        private void Awake()
        {
            _listener = gameObject.InteractiveTriggerListener(true);
        }

        private void OnEnable()
        {
            _listener.Notified += OnNotified;
        }

        private void OnDisable()
        {
            _listener.Notified -= OnNotified;
        }

        private void OnNotified(int key, bool loaded)
        {
            // Notifications with other keys are ignored, so several seats can share one listener
            // setup.
            if (NotificationKey != key) return;
            
            GetComponent<Interactive>().FadeOut(1f, true);
        
            GameManager.Items.AddPassanger(name);

            // Notifications from loading only register the passenger and trigger no save.
            if (!loaded)
            {
                TeldaliaBox.MyCoroutine.DelayedAction(this, 1, () => GameManager.Savegame.SaveGame(true, false), false);
            }
        }
    }
}
