/*
 * Destroys ComponentToDestroy when the InteractiveTrigger on the same object raises
 * TriggerDisabled. It subscribes only while enabled, and Awake adds the trigger if it is missing.
 */
using UnityEngine;
using UnityQuery;

public class DestroyTrigerListener : MonoBehaviour
{
   public Component ComponentToDestroy;
   InteractiveTrigger _interactive;

   void Awake()
   {
      _interactive = gameObject.GetOrAddComponent<InteractiveTrigger>();
   }

   void OnEnable()
   {
      _interactive.TriggerDisabled += OnActivate;
   }
   
   void OnDisable()
   {
      _interactive.TriggerDisabled -= OnActivate;
   }

   void OnActivate()
   {
      Destroy(ComponentToDestroy);
   }
}
