/*
 * Lays skid marks where this body's colliders touch others, chaining each collider's marks into
 * one track. Two dictionaries map a collider to the index of its last mark; each stay event fills
 * the fresh one and swaps them, so a collider with no contact this time starts a new track.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkidMarker : MonoBehaviour {
	public Skidmarks skidmarks;
	public Dictionary<Collider,int> activeColliders = new Dictionary<Collider, int>();
	public Dictionary<Collider,int> newActiveColliders = new Dictionary<Collider, int>();
	
	void OnCollisionEnter(Collision collision) {
		OnCollisionStay(collision);
	}
	
	void OnCollisionExit(Collision collision) {
		activeColliders.Clear();
	}
	
	void OnCollisionStay(Collision collision) {
		newActiveColliders.Clear();
		
		for(int i=0; i<collision.contacts.Length; i++) {
			Collider col = collision.contacts[i].thisCollider;
			
			if(activeColliders.ContainsKey(col)) {
				continueMark(collision.contacts[i]);
			} else {
				startMark(collision.contacts[i]);
			}
		}
		
		Dictionary<Collider,int> d = activeColliders;
		activeColliders = newActiveColliders;
		newActiveColliders = d;
	}
	
	void startMark(ContactPoint contact) {
		// Index -1 and 0 start a track; continueMark passes the previous index and 1.
		int idx = skidmarks.AddSkidMark(contact.point, Vector3.up, 0.0f, -1);
		newActiveColliders[contact.thisCollider] = idx;
	}
	
	void continueMark(ContactPoint contact) {
		int lastIndex = activeColliders[contact.thisCollider];
		lastIndex = skidmarks.AddSkidMark(contact.point, Vector3.up, 1.0f, lastIndex);
		newActiveColliders[contact.thisCollider] = lastIndex;
	}
}
