using System.Collections.Generic;
using Edelweiss.DecalSystem;
using UnityEngine;

/// <summary>
/// Projects decals onto the collider that was hit and keeps at most 50 projectors, removing the
/// oldest first.
/// </summary>
public class DecalDynamicObject : MonoBehaviour
{
	[SerializeField]
	private DS_Decals m_DecalsPrefab;
	private DS_Decals m_DecalsInstance;
	private DecalsMesh m_DecalsMesh;
	private DecalsMeshCutter m_DecalsMeshCutter;
	[SerializeField]
	private float meshOffset;
	private int m_UVRectangleIndex;
	private List<DecalProjector> m_DecalProjectors = new List<DecalProjector>();
	[SerializeField]
	private float decalProjectorOffset = 0.5f;
	[SerializeField]
	private Vector3 decalProjectorScale = new Vector3(0.2f, 2f, 0.2f);
	[SerializeField]
	private float decalRadiusScaleFactor = 0.25f;
	[SerializeField]
	private float cullingAngle = 80f;

	/// <summary>
	/// Cycles through the UV rectangles; with 4 rectangles the index goes 0,1,2,3,0.
	/// </summary>
	private void NextUVRectangleIndex()
	{
		m_UVRectangleIndex++;
		if (m_UVRectangleIndex >= this.m_DecalsInstance.CurrentUvRectangles.Length)
		{
			m_UVRectangleIndex = 0;
		}
	}

	// Use this for initialization
	void Start()
	{
		m_DecalsInstance = Instantiate(m_DecalsPrefab) as DS_Decals;
		m_DecalsInstance.transform.parent = transform;
		m_DecalsInstance.transform.localPosition = Vector3.zero;
		m_DecalsInstance.transform.localScale = Vector3.one;
		if (this.m_DecalsInstance == null)
		{
			Debug.LogError("The decals prefab does not contain a DS_Decals instance!");
		}
		else
		{
			this.m_DecalsMesh = new DecalsMesh(this.m_DecalsInstance);
			this.m_DecalsMeshCutter = new DecalsMeshCutter();
		}
	}

	/// <summary>
	/// Adds a decal at a specified position in the world, projected onto
	/// the mesh of the given collider.
	/// </summary>
	/// <param name="position">The position in world space.</param>
	public void addDecal(Vector3 position, float radius, Collider _collider)
	{
		// Width and depth are the scaled diameter: radius 2 with factor 0.25 gives 1. This writes
		// into the serialized field, so the value carries over to later calls.
		decalProjectorScale.x = decalProjectorScale.z = radius * decalRadiusScaleFactor * 2;

		// The oldest projector leaves both the list and the mesh, even if this call then adds no
		// decal.
		if (m_DecalProjectors.Count >= 50)
		{
			DecalProjector projector = m_DecalProjectors[0];
			m_DecalProjectors.RemoveAt(0);
			this.m_DecalsMesh.RemoveProjector(projector);
		}

		// With the default offset, the projector sits 0.5 below the hit point.
		Vector3 projectorPosition = position - decalProjectorOffset * Vector3.up;
		Quaternion projectorRotation = Quaternion.identity;
		// A random yaw about the world up axis varies repeated decals.
		Quaternion randomRotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
		projectorRotation *= randomRotation;
		MeshCollider meshCollider = _collider.GetComponent<MeshCollider>();
		MeshFilter meshFilter = _collider.GetComponent<MeshFilter>();
		DecalMeshProvider decalMeshProvider = _collider.GetComponent<DecalMeshProvider>();
		Transform t = null;
		// Mesh sources are tried in this order: MeshCollider, then MeshFilter, then the
		// DecalMeshProvider's mesh with that mesh's own transform.
		if (meshCollider != null || meshFilter != null || decalMeshProvider != null)
		{
			Mesh mesh = null;
			
			if (meshCollider != null)
			{
				mesh = meshCollider.sharedMesh;
				t = _collider.transform;
			}
			else if (meshFilter != null)
			{
				mesh = meshFilter.sharedMesh;
				t = _collider.transform;
			}
			else if (decalMeshProvider != null)
			{
				mesh = decalMeshProvider.mesh.sharedMesh;
				t = decalMeshProvider.mesh.transform;
			}
			
			// Without a mesh, nothing is added and the UV index stays the same.
			if (mesh != null)
			{
				DecalProjector projector =
					new DecalProjector(projectorPosition, projectorRotation, decalProjectorScale,
						cullingAngle, meshOffset, this.m_UVRectangleIndex, m_UVRectangleIndex);
				
				this.m_DecalProjectors.Add(projector);
				this.m_DecalsMesh.AddProjector(projector);
				
				Matrix4x4 worldToLocal = t.worldToLocalMatrix;
				Matrix4x4 localToWorld = t.localToWorldMatrix;

				this.m_DecalsMesh.Add(mesh, worldToLocal, localToWorld);

				// This method does the job to find all triangles that need to be rendered and cuts off
				// overlapping triangles at the borders.
				this.m_DecalsMeshCutter.CutDecalsPlanes(this.m_DecalsMesh); // this method also updates the bounds

				// After the mesh has been updated, we have to move the vertices that should be projected to the
				// position of the projector in order to prevent z-fighting
				this.m_DecalsMesh.OffsetActiveProjectorVertices();

				// Finally we assign the new generated mesh to our decal instance
				this.m_DecalsInstance.UpdateDecalsMeshes(this.m_DecalsMesh);

				// Switch UV rectangle
				this.NextUVRectangleIndex();
			}
		}
	}
}
