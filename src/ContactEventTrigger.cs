/*
 * Fires the inherited event trigger each time an object tagged Player enters this 2D trigger
 * collider.
 */
using UnityEngine;

public class ContactEventTrigger : EventTriggerBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Trigger();
        }
    }
}
