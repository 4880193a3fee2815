/*
 * GameObject helpers that add the interaction components on demand. InteractiveTriggerListener
 * gets or adds a listener and sets whether it saves notification state. EnableInteractiveTrigger
 * gets or adds a trigger and sets its type.
 */
using UnityQuery;

public static class InteractiveTriggerExtension
{
   public static InteractiveTriggerListener InteractiveTriggerListener(this UnityEngine.GameObject gameObject, bool saveNotifiedStateOnCP = true)
   {
      var listener = gameObject.GetOrAddComponent<InteractiveTriggerListener>();
      listener.SaveNotificationState = saveNotifiedStateOnCP;
      
      return listener;
   }

   public static InteractiveTrigger EnableInteractiveTrigger(this UnityEngine.GameObject gameObject, InteractiveTriggerType triggerType)
   {
      var trigger = gameObject.GetOrAddComponent<InteractiveTrigger>();
      trigger.Enable(triggerType);
      // Reorder runs at once, so the trigger's component lists and collider are ready before its
      // own Start runs.
      trigger.Reorder();

      return trigger;
   }

   public static void NotifyListeners(this UnityEngine.GameObject gameObject, int key = 0)
   {
      // A trigger is preferred because its NotifyListeners also notifies the object's own
      // listener. With neither a trigger nor a listener, nothing happens.
      var trigger = gameObject.GetComponent<InteractiveTrigger>();
      if(trigger != null)
      {
         trigger.NotifyListeners(key);
      }
      else
      {
         var listener = gameObject.GetComponent<InteractiveTriggerListener>();
         if(listener != null)
            listener.Notify(key);
      }
   }
}
