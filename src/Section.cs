/*
 * Abstract base for scene objects that write their own vertices, UVs, colors and triangles into
 * shared mesh arrays at offsets the caller supplies. Init runs from Start or OnEnable while
 * initialized is false, and enabling or disabling sets the render flag.
 */
using UnityEngine;

public abstract class Section : MonoBehaviour {
	[HideInInspector]
	public Transform trans;
	public int queue = 1000;
	protected bool initialized = false;
	protected bool render = true;

	public virtual void Awake() {
		trans = transform;
	}

	public abstract void writeVertices (Vector3[] vertices, Vector2[] uvs, Color32[] colors, int i,Transform cam_right);

	public abstract void writeTriangles (int[] triangles, int t, int v);
	
	public abstract int getVertexCount ();
	
	public abstract int getTriangleCount ();

	public virtual bool isRenderingEnabled(bool recalculate) {
		return render;
	}

	public abstract bool Init();

	private void Start() {
		if(!initialized)
			Init();
	}

	private void OnEnable()
	{
		if(!initialized)
			Init();
		render = true;
	}

	private void OnDisable()
	{
		// Disabling keeps the object's data but makes the base isRenderingEnabled report false.
		render = false;
	}
}
