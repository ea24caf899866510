/*
 * Forwards Unity's trigger and collision messages for this GameObject to public delegate fields.
 * Trigger handlers also receive this GameObject, collision handlers receive only the Collision,
 * and unassigned delegates are skipped. Since these are plain fields rather than events, assigning
 * with = replaces every earlier subscriber, while += adds one.
 */
using UnityEngine;

  public class RigidBodyObservable : MonoBehaviour
  {
      public delegate void TTriggerEvent(Collider col, GameObject self);
      public delegate void TCollisionEvent(Collision col);
      
      public TTriggerEvent OnTriggerEnterObserver;
      public TTriggerEvent OnTriggerExitObserver;
      public TTriggerEvent OnTriggerStayObserver;
      
      public TCollisionEvent OnCollisionEnterObserver;
      public TCollisionEvent OnCollisionExitObserver;
      public TCollisionEvent OnCollisionStayObserver;

      private void OnTriggerEnter(Collider col)
      {
         OnTriggerEnterObserver?.Invoke(col, gameObject);
      }

      private void OnTriggerExit(Collider col)
      {
            OnTriggerExitObserver?.Invoke(col, gameObject);
      }

      private void OnTriggerStay(Collider col)
      {
            OnTriggerStayObserver?.Invoke(col, gameObject);
      }

      private void OnCollisionEnter(Collision col)
      {
         OnCollisionEnterObserver?.Invoke(col);
      }

      private void OnCollisionExit(Collision col)
      {
         OnCollisionExitObserver?.Invoke(col);
      }

      private void OnCollisionStay(Collision col)
      {
         OnCollisionStayObserver?.Invoke(col);
      }
  }
