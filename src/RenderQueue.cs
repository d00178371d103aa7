/*
 * At Start, assigns the queue value to every material of this renderer.
 */
using UnityEngine;

public class RenderQueue : MonoBehaviour {
	
	public int queue = 4001;

	// Use this for initialization
	void Start () {
		foreach (Material m in renderer.materials) {
			m.renderQueue = queue;
		}
	}
}
