/*
 * Gives the container's Items to GameManager.Items, either when the player interacts with it or
 * when it is notified as a listener. In Awake the Listener flag picks the mode. As an interactive
 * it enables an InteractiveTrigger on its object, and that trigger's Interact calls OnInteracted.
 * As a listener it subscribes to the object's InteractiveTriggerListener and adds the items on the
 * first matching notification. When selected in the editor, it draws lines to RequiredItem
 * components whose ItemType matches one of its quest items.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("Interactive/Container")]
public class Container : MonoBehaviour, IInteractive
{
   public ItemEntry[] Items;
   [Tooltip("Destroy GO on interacted")]
   public bool RemoveOnInteracted;
   public bool Listener;
   public int ListenKey;

   /// <summary>
   /// In listener mode the container reports not ready, so an InteractiveTrigger's
   /// IsReadyToInteract and Interact skip it and the player cannot take the items directly.
   /// </summary>
   public bool ReadyToInteract { get { return !Listener; } }

   bool _notified;
   
   InteractiveTriggerListener _listener;
   RequiredItem[] _requestors;
   bool _failedToFind;

   void Awake()
   {
      if(Listener)
         AsListener();
      else
         AsInteractive();
   }

   void AsInteractive()
   {
      // RemoveOnInteracted decides whether the trigger destroys the whole object or only disables
      // itself after Interact.
      var type = RemoveOnInteracted? InteractiveTriggerType.DestroyOnInteract 
                                   : InteractiveTriggerType.DisableOnInteract;

      var trigger = gameObject.EnableInteractiveTrigger(type);

      // A container with no items still gets a trigger, but the trigger is disabled at once, so it
      // never offers interaction.
      if(Items == null || Items.Length == 0)
         trigger.Disable();
   }

   void AsListener()
   {
      // Passing false means this listener does not record its notification state.
      _listener = InteractiveTriggerExtension.InteractiveTriggerListener(gameObject, false);
      _listener.Notified += (i, l) =>
      {
         // A ListenKey of 0 or less accepts any key; for example, with ListenKey 3 a notification
         // with key 5 is ignored and one with key 3 goes on.
         if(ListenKey > 0 && i != ListenKey)
            return;
         
         // _notified makes the items be added only once, however many matching notifications
         // arrive.
         if(_notified)
            return;

         _notified = true;
         
         GameManager.Items.AddItems(Items);
         
         if(RemoveOnInteracted)
            Destroy(gameObject);
      };
   }

   public void OnInteracted()
   {
      GameManager.Items.AddItems(Items);
   }

   void OnDrawGizmos() {}

   void OnDrawGizmosSelected()
   {
      if(Items == null)
         return;

      var needIt = Items.Any( i => i.BaseType == BaseItemType.QuestItem);
      
      if(!needIt)
         return;
      
      // The scene search runs at most once: _failedToFind stops a failed search, and its error
      // log, from repeating on every gizmo redraw.
      if(!_failedToFind && _requestors == null)
      {
         _requestors = FindObjectsOfType<RequiredItem>().Where(c => Items.Where(i=>i.BaseType == BaseItemType.QuestItem)
                                                                          .Select(i=>i.Type).Contains(c.ItemType)).ToArray();
         
         if(_requestors == null || _requestors.Length == 0)
         {
            _failedToFind = true;
            Debug.LogError(name +  " caused: OnDrawGizmos failed to find associated requestor", this);
         }
      }
      
      if(_requestors != null)
      {
         Gizmos.color = Color.yellow;

         foreach(var t in _requestors)
         {
            Gizmos.DrawLine(transform.position, t.transform.position);
         }
      }
   }
}
