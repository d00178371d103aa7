using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of everything explosions damage. Missiles send Triggered to each one within their blast;
/// the hits wait in hits, one per explosion, until the subclass handles them in its Update.
/// </summary>
public class ExplosionTriggeredMonoBehaviour : MonoBehaviour {
	[HideInInspector]
	public Transform trans;
	public Dictionary<int, ExplosionHit> hits = new Dictionary<int, ExplosionHit>();
	public bool operating = true;
	// Size of the target for the blast test, a sphere around trans.position + colliderOffset (world
	// space).
	public float colliderRadius;
	public Vector3 colliderOffset;
	
	void Awake() {
		trans = transform;
	}
	
	/// <summary>
	/// Constants.Events.Triggered. Keyed by bombId, so one explosion hits once even if it reaches
	/// the object twice.
	/// </summary>
	public void Triggered(ExplosionHit hit) {
		if(!hits.ContainsKey(hit.bombId))
			hits.Add(hit.bombId, hit);
	}
}
