/*
 * Runs interaction for its game object. On Start, Reorder gathers the IInteractive and
 * IInteractiveSelection components on the same object and makes sure it has a trigger collider.
 * InRange, Select and Unselect drive selection callbacks. Interact calls each ready IInteractive,
 * then disables or destroys according to the type set by Enable. NotifyListeners pushes a key to
 * InteractiveTriggerListener components on the listed objects and on the trigger itself. Update
 * unselects when the object stops being ready, and Disable raises TriggerDisabled.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityQuery;
using Debug = UnityEngine.Debug;

[AddComponentMenu("Interactive/Interactive Trigger", 1)]
public class InteractiveTrigger : MonoBehaviour
{
   public GameObject[] Listeners;
   public bool Paused;
   [Space][SerializeField]
   bool _interactWithListeners;

   /// <summary>
   /// _type is changed only by Enable and Disable; Disabled is true exactly when it equals
   /// InteractiveTriggerType.Disabled.
   /// </summary>
   InteractiveTriggerType _type;

   IInteractiveSelection[] _selectiveList;
   IInteractive[] _interactiveList;
   bool _inRange;
   bool _colliderTriggerDisabled;
   bool _lastInteractedState;
   bool _selected;

   public void AddListener(GameObject listener)
   {
      if(Listeners == null)
         Listeners = new GameObject[0];
      
      // The array is rebuilt on each call, and the same listener can be added more than once.
      Listeners = Listeners.Concat(new [] { listener }).ToArray();
   }

   /// <summary>
   /// True when any entry that is an enabled MonoBehaviour reports ready. It is false before
   /// Reorder fills the list, and while the trigger is disabled as a component or Paused.
   /// </summary>
   public bool IsReadyToInteract
   {
      get
      {
         if(_interactiveList == null)
            return false;

         if(!enabled)
            return false;

         if(Paused)
            return false;

         for (var i = 0; i < _interactiveList.Length; i++)
         {
            // The cast followed by the null check uses Unity's overloaded equality, so destroyed
            // components count as null and are skipped.
            var behaviour = _interactiveList[i] as MonoBehaviour;
            var readyToInteract = _interactiveList[i] != null &&
                                  behaviour != null && 
                                  behaviour.enabled &&
                    _interactiveList[i].ReadyToInteract;

            if(readyToInteract)
               return true;
         }

         return false;
      }
   }

   /// <summary>
   /// Unlike IsReadyToInteract, this does not check that a component is enabled.
   /// </summary>
   public bool OtherReady(IInteractive except)
   {
      if(_interactiveList == null)
         return false;

      for (int i = 0; i < _interactiveList.Length; i++)
      {
         if(_interactiveList[i] != null && _interactiveList[i] != except && 
            _interactiveList[i].ReadyToInteract)
            return true;
      }
      
      return false;
   }

   public void Enable(InteractiveTriggerType triggerType)
   {
      _type = triggerType;
   }

   public bool Disabled
   {
      get { return _type == InteractiveTriggerType.Disabled; }
   }

   public void Disable()
   {
      // The early return makes Disable a no-op once disabled, so TriggerDisabled fires at most
      // once until Enable is called again.
      if(_type == InteractiveTriggerType.Disabled)
         return;
      
      Unselect();
      _type = InteractiveTriggerType.Disabled;

      if(TriggerDisabled != null)
         TriggerDisabled();
   }

   public void InRange(bool isInRange)
   {
      if(isInRange == _inRange)
         return;

      // The range state is recorded even while disabled, so a later check sees the current value.
      _inRange = isInRange;

      if(Disabled)
         return;
      
      if(_selectiveList == null)
         return;

      for (int i = 0; i < _selectiveList.Length; i++)
      {
         if((_selectiveList[i] as MonoBehaviour) == null)
            continue;

         // Only selections that are not active selections follow the range; active ones are driven
         // by Select and Unselect.
         if(!_selectiveList[i].IsActiveSelection)
         {
            if(isInRange)
               _selectiveList[i].OnSelected();
            else
               _selectiveList[i].OnUnselected();   
         }
      }
   }

   public bool ActiveSelection()
   {
      bool result = false;
      for (int i = 0; i < _selectiveList.Length; i++)
      {
         if((_selectiveList[i] as MonoBehaviour) == null)
            continue;


         if(!_selectiveList[i].IsActiveSelection)
            result = true;
      }

      return result;
   }

   public void Select()
   {
      if(Disabled || !IsReadyToInteract)
         return;

      // When already selected but out of range, the selection callbacks are not repeated.
      if(!_inRange && _selected)
         return;

      if(_selectiveList != null)
      {
         for (int i = 0; i < _selectiveList.Length; i++)
         {
            if((_selectiveList[i] as MonoBehaviour) != null)
               _selectiveList[i].OnSelected();
         }
      }

      _selected = true;
   }

   public void Unselect()
   {
      if(_selectiveList == null)
         return;

      if(!_selected)
         return;

      for (int i = 0; i < _selectiveList.Length; i++)
      {
         if((_selectiveList[i] as MonoBehaviour) != null && 
             _selectiveList[i].IsActiveSelection)
            _selectiveList[i].OnUnselected();
      }

      _selected = false;
   }

   /// <summary>
   /// With several subscribers, a multicast Func returns only the last handler's result, so that
   /// one alone decides whether Interact goes on.
   /// </summary>
   public event Func<bool> ForcedCondition;

   public void Interact()
   {
      if(Disabled)
         return;

      if(ForcedCondition != null && !ForcedCondition())
         return;

      if(_interactiveList != null)
      {
         for (int i = 0; i < _interactiveList.Length; i++)
         {
            if((_interactiveList[i] as MonoBehaviour) != null &&
                    _interactiveList[i].ReadyToInteract)
               _interactiveList[i].OnInteracted();   
         }
      }

      // Both types raise TriggerDisabled through Disable. DestroyOnInteract then destroys the
      // whole object, which Unity does at the end of the frame.
      if(_type == InteractiveTriggerType.DisableOnInteract)
         Disable();

      if(_type == InteractiveTriggerType.DestroyOnInteract)
      {
         Disable();
         Destroy(gameObject);
      }
   }

   void Awake()
   {
      tag = "Interactive";
   }

   void Start()
   {
      Reorder();
   }

   public void Reorder()
   {
      _selectiveList = GetComponents<IInteractiveSelection>();
      _interactiveList = GetComponents<IInteractive>();

      // An object with no interactive or selection components gets no collider.
      if(_selectiveList.IsNullOrEmpty() && _interactiveList.IsNullOrEmpty())
         return;

      // Sorting by isTrigger in descending order puts trigger colliders first, so coll is a
      // trigger if one exists. Otherwise a 1×1 trigger box is added, unless DisableColliderTrigger
      // ran earlier.
      var coll = GetComponents<Collider2D>().OrderByDescending(c => c.isTrigger).FirstOrDefault();
      if((coll == null || coll.isTrigger == false) && !_colliderTriggerDisabled)
      {
         var col = gameObject.AddComponent<BoxCollider2D>();
         col.isTrigger = true;
         col.size = Vector2.one;
      }
   }

   public void DisableColliderTrigger()
   {
      // Removes the first BoxCollider2D found, whether or not Reorder added it, and stops Reorder
      // from adding another.
      var col = gameObject.GetComponent<BoxCollider2D>();
      if(col != null)
         Destroy(col);

      _colliderTriggerDisabled = true;
   }

   public event Action TriggerDisabled;

   void Update()
   {
      if(Disabled)
         return;

      CheckInteractedStateChanged();
   }

   void CheckInteractedStateChanged()
   {
      if(Disabled)
         return;

      var current = IsReadyToInteract;
      // _lastInteractedState starts false. Only a change to not ready while selected causes an
      // Unselect; becoming ready selects nothing.
      if(current != _lastInteractedState)
      {
         if(!current && _selected)
            Unselect();

         _lastInteractedState = current;
      }
   }

   /// <summary>
   /// Each listed object gets its InteractiveTriggerListener, which is added if missing, and is
   /// notified with the key. With _interactWithListeners, a ready trigger on a listed object is
   /// also made to Interact. The trigger's own object is notified last, even when there are no
   /// listeners.
   /// </summary>
   public void NotifyListeners(int key = 0)
   {
      if(!Listeners.IsNullOrEmpty())
      {
         for (int i = 0; i < Listeners.Length; i++)
         {
            if(Listeners[i] == null)
               continue;
            
            Listeners[i].GetOrAddComponent<InteractiveTriggerListener>().Notify(key);

            if(_interactWithListeners)
            {
               var trigger = Listeners[i].GetComponent<InteractiveTrigger>();
               if(trigger != null && trigger.IsReadyToInteract)
               {
                  trigger.Interact();
               }
            }
         }
      }

      gameObject.GetOrAddComponent<InteractiveTriggerListener>().Notify(key);
   }

   void OnDrawGizmos()
   {
      if(Listeners == null || Listeners.Length == 0)
         return;

      Gizmos.color = Color.magenta.WithAlphaSetTo(0.8f);
      bool drawn = false;
      foreach(var listener in Listeners)
      {
         if(listener == null)
            continue;
         
         // Objects with a ForeController get no gizmo line, and the sphere is drawn only if at
         // least one line was drawn.
         if(listener.GetComponent<ForeController>() != null)
            continue;
         
         drawn = true;

         Gizmos.DrawLine(transform.position, listener.transform.position);   
      }
      
      if(drawn)
         Gizmos.DrawSphere(transform.position, 0.15f);
   }
}
