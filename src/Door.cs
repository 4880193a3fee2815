/*
 * A door that opens once. Awake enables a trigger that disables itself after interaction. Interact
 * first calls OnInteracted, which notifies listeners, and then disables the trigger.
 * TriggerDisabled then destroys every collider on the door and its children and sets IsOpen.
 */
using System;
using UnityEngine;

public class Door : MonoBehaviour, IInteractive
{
   InteractiveTrigger _trigger;

   public bool IsOpen { get; private set; }

   void Awake()
   {
      // The handlers are added in OnEnable, so _trigger must already be set here in Awake, which
      // runs first.
      _trigger = gameObject.EnableInteractiveTrigger(InteractiveTriggerType.DisableOnInteract);   
   }
   
   void OnEnable()
   {
      _trigger.TriggerDisabled += TriggerDisabled;
   }

   void OnDisable()
   {
      _trigger.TriggerDisabled -= TriggerDisabled;
   }

   void TriggerDisabled()
   {
      Array.ForEach(GetComponentsInChildren<Collider2D>(), Destroy);
      IsOpen = true;
   }

   public bool ReadyToInteract { get { return true; } }

   public void OnInteracted()
   {
      _trigger.NotifyListeners();
   }
}
