using UnityEngine;

/// <summary>
/// Holds a mesh reference for decal placement.
/// </summary>
public class DecalMeshProvider : MonoBehaviour {

	public MeshFilter mesh;
}
