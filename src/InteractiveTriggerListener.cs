/*
 * Relays notifications: Notify raises Notified with the key and the loaded flag. When
 * SaveNotificationState is set, it also records that a notification happened and its key. Handlers
 * subscribed after a call miss it.
 */
using System;
using UnityEngine;


[AddComponentMenu("Interactive/Interactive Trigger Listener", 2)]
public class InteractiveTriggerListener : MonoBehaviour
{
   [HideInInspector]
   public bool SaveNotificationState;
   
   [HideInInspector]
   public bool NotificationStateSaved;
   [HideInInspector]
   public int LatestNotificationKey;
   
   public event Action<int, bool> Notified;

   public void Notify(int key = 0, bool loadedState = false)
   {
      if(Notified != null)
         Notified(key, loadedState);

      // The state is recorded after the handlers run, and even when no handler is subscribed; a
      // later notification overwrites LatestNotificationKey.
      if(SaveNotificationState)
      {
         NotificationStateSaved = true;   
         LatestNotificationKey = key;
      }
   }
}
