/*
 * Passes every trigger hit on this object to the bunny singleton's OnTriggerEnter2D, so a collider
 * on a separate object reacts like the bunny's own.
 */
using UnityEngine;

public class ColliderController : MonoBehaviour {

		void OnTriggerEnter2D (Collider2D other)
		{
				BunnyController.Instance.OnTriggerEnter2D(other);
		}
}
