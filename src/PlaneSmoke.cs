/*
 * Starts every smoke emitter and tints it from the gradient at the damage value; negative damage
 * changes nothing.
 */
using UnityEngine;

public class PlaneSmoke : MonoBehaviour {

	public ParticleSystem[] smokes;
	public Gradient color;
	
	public void updateState (float damage) {
		if(damage>=0f){
			foreach (ParticleSystem s in smokes) {
				s.Play();
				s.startColor = color.Evaluate(damage);
			}
		}
	}
}
