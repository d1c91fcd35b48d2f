/// <summary>
/// Copies a shared base mesh into a per-instance mesh and remaps its UVs so the quad shows a named
/// tk2d sprite, then tints every vertex with a settable colour. The component also runs in edit
/// mode: OnEnable rebuilds the mesh and assigns it to the MeshFilter, and OnDisable destroys it.
/// Each UV corner is scaled around the centre of the sprite's UV rectangle by the ratio of the base
/// mesh's bounds extents to the sprite's corner positions. The base mesh's own UVs then interpolate
/// between two of those corners.
/// </summary>
[UnityEngine.RequireComponent(typeof(UnityEngine.MeshRenderer))]
[UnityEngine.ExecuteInEditMode]
public class PandaLobbyButtonMeshAdjuster : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private tk2dSpriteCollectionData collection;
	[UnityEngine.SerializeField]
	private string spriteName;
	[UnityEngine.SerializeField]
	private UnityEngine.Mesh m_SharedBaseMesh;
	/// <summary>
	/// Per-instance mesh flagged DontSave so it is not saved; BuildMesh creates it and OnDisable
	/// destroys it.
	/// </summary>
	private UnityEngine.Mesh m_Mesh;
	private UnityEngine.Color32[] m_MeshColors;
	private UnityEngine.Color m_Color = UnityEngine.Color.white;

	public UnityEngine.Color color
	{
		get { return m_Color; }
		// Repaints at once if a mesh exists; otherwise the colour is applied by the next
		// BuildMesh.
		set
		{
			m_Color = value;
			setColors ();
		}
	}

	void OnEnable()
	{
		BuildMesh ();
	}

	private void BuildMesh()
	{
		// After OnDisable destroys the mesh, Unity's null check reports it as null, so re-enabling
		// creates a fresh one.
		if (m_Mesh == null)
		{
			m_Mesh = new UnityEngine.Mesh ();
			m_Mesh.hideFlags = UnityEngine.HideFlags.DontSave;
		}

		m_Mesh = duplicateMesh (m_Mesh, m_SharedBaseMesh);
		m_MeshColors = new UnityEngine.Color32[m_Mesh.vertices.Length];

		tk2dSpriteDefinition  sprite = collection.GetSpriteDefinition(spriteName);
		// Positions 2 and 3 are paired with the top-left and top-right extents, and 0 and 1 with
		// the bottom ones, through the divide calls below.
		UnityEngine.Vector2 v1 = new UnityEngine.Vector2(sprite.positions[2].x, sprite.positions[2].y);
		UnityEngine.Vector2 v2 = new UnityEngine.Vector2(sprite.positions[3].x, sprite.positions[3].y);
		UnityEngine.Vector2 v3 = new UnityEngine.Vector2(sprite.positions[0].x, sprite.positions[0].y);
		UnityEngine.Vector2 v4 = new UnityEngine.Vector2(sprite.positions[1].x, sprite.positions[1].y);

		UnityEngine.Vector2 uv1 = sprite.uvs[2];
		UnityEngine.Vector2 uv2 = sprite.uvs[3];
		UnityEngine.Vector2 uv3 = sprite.uvs[0];
		UnityEngine.Vector2 uv4 = sprite.uvs[1];

		// Half the UV span from corner 3 to corner 2, so uv3 + uvscale is the centre of the UV
		// rectangle.
		UnityEngine.Vector2 uvscale = (uv2-uv3) / 2.0f;

		float ex = m_SharedBaseMesh.bounds.extents.x;
		float ey = m_SharedBaseMesh.bounds.extents.y;

		// Per-axis ratio of mesh extent to sprite corner; for example, an extent of 1 against a
		// corner at 0.5 gives 2, pushing that UV corner twice as far from the centre.
		UnityEngine.Vector2 r1 = divide(new UnityEngine.Vector2(-ex, ey), v1);
		UnityEngine.Vector2 r2 = divide(new UnityEngine.Vector2(ex, ey), v2);
		UnityEngine.Vector2 r3 = divide(new UnityEngine.Vector2(-ex, -ey), v3);
		UnityEngine.Vector2 r4 = divide(new UnityEngine.Vector2(ex, -ey), v4);

		UnityEngine.Vector2 p1 = UnityEngine.Vector2.Scale((uv1-uv3-uvscale), r1) + uv3 + uvscale;
		UnityEngine.Vector2 p2 = UnityEngine.Vector2.Scale((uv2-uv3-uvscale), r2) + uv3 + uvscale;
		UnityEngine.Vector2 p3 = UnityEngine.Vector2.Scale((uv3-uv3-uvscale), r3) + uv3 + uvscale;
		UnityEngine.Vector2 p4 = UnityEngine.Vector2.Scale((uv4-uv3-uvscale), r4) + uv3 + uvscale;

		UnityEngine.Vector2[] uvs = new UnityEngine.Vector2[m_SharedBaseMesh.uv.Length];
		for (int i = 0; i < uvs.Length; i++)
		{
			// Base UVs in the 0 to 1 range map linearly from p3 to p2; a base u of 0.5 lands
			// midway between p3.x and p2.x.
			uvs[i].x = UnityEngine.Mathf.Lerp(p3.x, p2.x, m_SharedBaseMesh.uv [i].x);
			uvs[i].y = UnityEngine.Mathf.Lerp(p3.y, p2.y, m_SharedBaseMesh.uv [i].y);
		}

		// m_MeshColors was sized to the vertex count just above, so every vertex gets a colour.
		setColors ();

		m_Mesh.uv = uvs;
		GetComponent<UnityEngine.MeshFilter>().sharedMesh = m_Mesh;
	}

	private UnityEngine.Vector2 divide(UnityEngine.Vector2 v1, UnityEngine.Vector2 v2)
	{
		return new UnityEngine.Vector2 (v1.x / v2.x, v1.y / v2.y);
	}

	/// <summary>
	/// Copies the base mesh's data into the existing instance, so the serialized shared mesh is not
	/// modified here.
	/// </summary>
	private UnityEngine.Mesh duplicateMesh(UnityEngine.Mesh mesh, UnityEngine.Mesh baseMesh)
	{
		mesh.vertices = baseMesh.vertices;
		mesh.name = baseMesh.name;
		mesh.uv = baseMesh.uv;
		mesh.uv2 = baseMesh.uv2;
		mesh.tangents = baseMesh.tangents;
		mesh.normals = baseMesh.normals;
		mesh.triangles = baseMesh.triangles;
		mesh.colors32 = baseMesh.colors32;

		return mesh;
	}

	private void OnDisable()
	{
		if (m_Mesh)
			Destroy(m_Mesh);
	}

	/// <summary>
	/// Gives every vertex the same colour and assigns the whole array back, because mesh colours
	/// take effect only through assignment.
	/// </summary>
	private void setColors()
	{
		if (m_Mesh == null || m_MeshColors == null) {
			return;
		}

		for (int i = 0; i < m_MeshColors.Length; i++)
			m_MeshColors [i] = m_Color;

		m_Mesh.colors32 = m_MeshColors;
	}
}
