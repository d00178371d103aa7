using UnityEngine;

/// <summary>
/// Holds the sprite frames of the soldier animations, one sprite per view direction, and picks the
/// one the camera sees. AnimationSection reaches it through Instance.
/// </summary>
public class SectionAnimator : MonoBehaviour {
	[System.Serializable]
	public class Frame {
		// Where the frame lies in the atlas, in UV units.
		public Rect uv;
		// The drawn part of the quad as fractions of a unit quad; y is measured down from the top.
		public Rect trimRect;
	}

	public static SectionAnimator Instance;

	// Animation names in the order their frames are stored, e.g. "Run", "NiceIdle", "DyingA".
	public string[] animations;
	// View directions around the soldier. Direction 0 is seen from the front, the next ones follow
	// clockwise seen from above.
	public int directions = 8;
	// Frames of every animation in every direction.
	public int frameCount = 8;
	// Laid out [animation][direction][frame]: (anim * directions + direction) * frameCount + frame.
	public Frame[] frames;

	void Awake() {
		Instance = this;
	}

	// An unknown name gives the first animation.
	public int getAnimationIdx(string name) {
		for (int i = 0; i < animations.Length; i++) {
			if (animations[i] == name)
				return i;
		}
		return 0;
	}

	public Frame getFrame(Transform trans, Transform cam, int anim, int frame) {
		Vector3 forward = trans.forward;
		Vector3 toCam = cam.position - trans.position;
		// Angle around the world up axis from the section's forward to the camera; direction 0's
		// sector is centred on the front.
		float angle = (Mathf.Atan2(toCam.x, toCam.z) - Mathf.Atan2(forward.x, forward.z)) * Mathf.Rad2Deg;
		float sector = 360f / directions;
		int direction = Mathf.FloorToInt(angle / sector + .5f) % directions;
		if (direction < 0)
			direction += directions;
		return frames[(anim * directions + direction) * frameCount + frame];
	}
}
