/*
 * Relays this object's trigger enters and exits as events that pass this object itself, not the
 * other collider, so one handler can count contacts across many surfaces.
 */
using UnityEngine;
using System;

namespace ZenvoRix {
public class DPCollisionNotifier : MonoBehaviour {
	
	public Action<GameObject> OnCollisionEnter;
	public Action<GameObject> OnCollisionExit;

	void OnTriggerEnter(Collider collider)
	{   
        if (OnCollisionEnter != null)
        {
            OnCollisionEnter(gameObject);
        }
    }
	void OnTriggerExit(Collider collider)
	{
        if (OnCollisionExit != null)
        {
            OnCollisionExit(gameObject);
        }
    }
}
}
