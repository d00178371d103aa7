using UnityEngine;

/// <summary>
/// Level-wide references to the cameras and the map, found by tag once in Awake.
/// </summary>
public class GlobalVariables : MonoBehaviour {
	
	public static GlobalVariables Instance;
	
	public Camera CameraMain;
	public Camera CameraHUD;
	public Camera CameraMap;
	public ActionCamera CameraAction;
	public Transform mapHandler;
	
	// World to HUD-camera world space; CustomTrailSectionRenderer recomputes it before rendering.
	public Matrix4x4 worldToHUD;
	
	/// <summary>
	/// Runs in Awake because FindWithTag sees active objects only and ActionCamera deactivates its
	/// own object in Start. A tag nobody carries leaves its field null.
	/// </summary>
	void Awake() {
		Instance = this;
		
		CameraMain = findCamera( Constants.Tags.MainCamera );
		CameraHUD = findCamera( Constants.Tags.HUDCamera );
		CameraMap = findCamera( Constants.Tags.MapCamera );
		
		GameObject action = GameObject.FindWithTag( Constants.Tags.ActionCamera );
		if( action != null )
			CameraAction = action.GetComponent<ActionCamera>();
		
		GameObject map = GameObject.FindWithTag( Constants.Tags.MapHandler );
		if( map != null )
			mapHandler = map.transform;
	}
	
	Camera findCamera( string tag ) {
		GameObject go = GameObject.FindWithTag( tag );
		return go != null ? go.camera : null;
	}
}
