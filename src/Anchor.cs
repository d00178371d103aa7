/*
 * At Awake, places this object relative to an orthographic camera's view. The alignment picks an
 * edge or the centre on each axis, and distance then offsets that point.
 */
using UnityEngine;

public class Anchor : MonoBehaviour {
	public enum HorizontalAligment {
		LEFT,
		CENTER,
		RIGHT,
	}
	
	public enum VerticalAligment {
		TOP,
		CENTER,
		BOTTOM,
	}
		
	public Camera cam;
	public Vector3 distance;

	public Anchor.HorizontalAligment hori = Anchor.HorizontalAligment.CENTER;
	public Anchor.VerticalAligment vert = Anchor.VerticalAligment.CENTER;
	
	public void setStartPosition() {
		
		// These are the half-extents of the view in world units. For example, orthographicSize 5
		// at aspect 1.5 gives 7.5 by 5, so LEFT and TOP with distance (1,-1) lands at (-6.5, 4).
		Vector2 camScreenSize = new Vector2(cam.orthographicSize*cam.aspect,cam.orthographicSize);
	
		Vector3 start = Vector3.zero;
		
		//FIND ARIGMENT
		
		if(hori == HorizontalAligment.LEFT) {
			start.x = -1.0f*camScreenSize.x;
		} else
		if(hori == HorizontalAligment.RIGHT) {
			start.x = 1.0f*camScreenSize.x;
		}
		
		if(vert == VerticalAligment.TOP) {
			start.y = 1.0f*camScreenSize.y;
		} else
		if(vert == VerticalAligment.BOTTOM) {
			start.y = -1.0f*camScreenSize.y;
		}
		
		start.x += distance.x;
		start.y += distance.y;
		
		// distance.z is not applied, so local z is always set to 0.
		transform.localPosition = start;
	}
	
	// Use this for initialization
	void Awake () {
		setStartPosition();
	}
}
