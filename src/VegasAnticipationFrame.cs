/*
 * Builds meshes for a glowing frame around a reel: a 16-vertex border of four trapezoid quads and
 * a background quad that the highlight mesh shares. Show and Hide fade all three through the
 * material's _TintColor over 0.25 s, and OnDestroy kills those tweens. Init must be called before
 * Show, since it assigns the meshes.
 */
using UnityEngine;

public class VegasAnticipationFrame : MonoBehaviour {

    [SerializeField]
    private MeshFilter m_FrameMesh;

    [SerializeField]
    private MeshFilter m_BackgroundMesh;

    [SerializeField]
    private MeshFilter m_HighLightMesh;

    /// <summary>
    /// Width of the border beyond the inner edge, in world units; the background reaches a quarter
    /// of it (10) past that edge.
    /// </summary>
    private float m_FrameExtent = 40.0f;

    public void Init(float height, float width) {
        m_FrameMesh.sharedMesh = buildFrameMesh(height, width);
        m_BackgroundMesh.sharedMesh = buildBackgroundMesh(height, width);
        // The highlight renders the same mesh instance as the background, not a copy.
        m_HighLightMesh.sharedMesh = m_BackgroundMesh.sharedMesh;
    }

    public void  Show() {
        var config = new GoTweenConfig().materialColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), "_TintColor");
        // Go.from animates from the given transparent colour to the material's current tint, so
        // the frame fades in.
        Go.from(m_FrameMesh.gameObject, 0.25f, config);
        Go.from(m_BackgroundMesh.gameObject, 0.25f, config);
        // The highlight fades from and to transparent black instead of transparent white.
        Go.from(m_HighLightMesh.gameObject, 0.25f, new GoTweenConfig().materialColor(new Color(0, 0, 0, 0), "_TintColor"));
    }

    public void Hide() {
        var config = new GoTweenConfig().materialColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), "_TintColor");
        Go.to(m_FrameMesh.gameObject, 0.25f, config);
        Go.to(m_BackgroundMesh.gameObject, 0.25f, config);
        Go.to(m_HighLightMesh.gameObject, 0.25f, new GoTweenConfig().materialColor(new Color(0, 0, 0, 0), "_TintColor"));
    }

    void OnDestroy() {
        Go.killAllTweensWithTarget(m_FrameMesh.gameObject);
        Go.killAllTweensWithTarget(m_BackgroundMesh.gameObject);
        Go.killAllTweensWithTarget(m_HighLightMesh.gameObject);
    }

    private Mesh buildFrameMesh(float height, float width) {
        const int vertexCount = 16;

        var vertices = new Vector3[vertexCount];
        var triangles = new int[24];
        var uvs = new Vector2[vertexCount];

        // Both axes are inset by width × 36/576, which is width/16, taken from the width even for
        // the height. For example, width 576 and height 400 give halfWidth 288 − 36 = 252 and
        // halfHeight 200 − 36 = 164.
        var halfWidth = width / 2.0f - width * (36.0f/576.0f);
        var halfHeight = height / 2.0f - width * (36.0f/576.0f);

        // Top side: the inner edge runs along y = halfHeight, and the outer edge is pushed out by
        // m_FrameExtent on both axes, so the sides meet in mitred corners. With the example above,
        // the inner edge runs from (−252, 164) to (252, 164) and the outer edge from (−292, 204)
        // to (292, 204).
        vertices[0] = new Vector3(-halfWidth, halfHeight);
        vertices[1] = new Vector3(halfWidth, halfHeight);
        vertices[2] = new Vector3(-halfWidth - m_FrameExtent, halfHeight + m_FrameExtent);
        vertices[3] = new Vector3(halfWidth + m_FrameExtent, halfHeight + m_FrameExtent);
        // V is 0 on the inner edge and 1 on the outer edge; U covers consecutive unit ranges
        // around the frame: top 0..1, right −1..0, bottom −2..−1, left −3..−2.
        uvs[0] = new Vector2(1, 0);
        uvs[1] = new Vector2(0, 0);
        uvs[2] = new Vector2(1, 1);
        uvs[3] = new Vector2(0, 1);

        vertices[4] = new Vector3(halfWidth, halfHeight);
        vertices[5] = new Vector3(halfWidth, -halfHeight);
        vertices[6] = new Vector3(halfWidth + m_FrameExtent, halfHeight + m_FrameExtent);
        vertices[7] = new Vector3(halfWidth + m_FrameExtent, -halfHeight - m_FrameExtent);
        uvs[4] = new Vector2(0, 0);
        uvs[5] = new Vector2(-1, 0);
        uvs[6] = new Vector2(0, 1);
        uvs[7] = new Vector2(-1, 1);

        vertices[8] = new Vector3(-halfWidth, -halfHeight);
        vertices[9] = new Vector3(halfWidth, -halfHeight);
        vertices[10] = new Vector3(-halfWidth - m_FrameExtent, -halfHeight - m_FrameExtent);
        vertices[11] = new Vector3(halfWidth + m_FrameExtent, -halfHeight - m_FrameExtent);
        uvs[8] = new Vector2(-2, 0);
        uvs[9] = new Vector2(-1, 0);
        uvs[10] = new Vector2(-2, 1);
        uvs[11] = new Vector2(-1, 1);

        vertices[12] = new Vector3(-halfWidth, -halfHeight);
        vertices[13] = new Vector3(-halfWidth, halfHeight);
        vertices[14] = new Vector3(-halfWidth - m_FrameExtent, -halfHeight - m_FrameExtent);
        vertices[15] = new Vector3(-halfWidth - m_FrameExtent, halfHeight + m_FrameExtent);
        uvs[12] = new Vector2(-2, 0);
        uvs[13] = new Vector2(-3, 0);
        uvs[14] = new Vector2(-2, 1);
        uvs[15] = new Vector2(-3, 1);

        // Every triangle winds clockwise in the XY plane; the bottom quad lists its indices in a
        // different order because its vertices are laid out mirrored.
        int o = 0; // index offset
        triangles[0] = o + 0;
        triangles[1] = o + 3;
        triangles[2] = o + 1;

        triangles[3] = o + 0;
        triangles[4] = o + 2;
        triangles[5] = o + 3;

        o = 4;
        triangles[6] = o + 0;
        triangles[7] = o + 3;
        triangles[8] = o + 1;

        triangles[9] = o + 0;
        triangles[10] = o + 2;
        triangles[11] = o + 3;

        o = 8;
        triangles[12] = o + 0;
        triangles[13] = o + 1;
        triangles[14] = o + 3;

        triangles[15] = o + 0;
        triangles[16] = o + 3;
        triangles[17] = o + 2;

        o = 12;
        triangles[18] = o + 0;
        triangles[19] = o + 3;
        triangles[20] = o + 1;

        triangles[21] = o + 0;
        triangles[22] = o + 2;
        triangles[23] = o + 3;


        var mesh = new Mesh();
        // Generated meshes are kept out of saved scenes and builds.
        mesh.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;

        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();

        return mesh;
    }

    private Mesh buildBackgroundMesh(float height, float width) {
        const int vertexCount = 4;

        var vertices = new Vector3[vertexCount];
        var triangles = new int[6];
        var uvs = new Vector2[vertexCount];   

        var halfWidth = width / 2.0f - width * (36.0f/576.0f);
        var halfHeight = height / 2.0f - width * (36.0f/576.0f);

        // Corners sit 10 units beyond the frame's inner edge, so the background reaches under the
        // border: with the example, (±262, ±174).
        vertices[0] = new Vector3(-halfWidth - m_FrameExtent/4.0f, halfHeight + m_FrameExtent/4.0f);
        vertices[1] = new Vector3(halfWidth + m_FrameExtent/4.0f, halfHeight + m_FrameExtent/4.0f);
        vertices[2] = new Vector3(halfWidth + m_FrameExtent/4.0f, -halfHeight - m_FrameExtent/4.0f);
        vertices[3] = new Vector3(-halfWidth - m_FrameExtent/4.0f, -halfHeight - m_FrameExtent/4.0f); 

        // U runs from 0.75 at the top to 0.25 at the bottom, and V from 0 on the left to 1 on the
        // right, so the quad uses the middle half of the texture turned 90°.
        uvs[0] = new Vector2(0.75f, 0);
        uvs[1] = new Vector2(0.75f, 1);
        uvs[2] = new Vector2(0.25f, 1);
        uvs[3] = new Vector2(0.25f, 0);

        // Two clockwise triangles, 0-1-2 and 0-2-3, split the quad along its top-left to
        // bottom-right diagonal.
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 2;
        triangles[3] = 0;
        triangles[4] = 2;
        triangles[5] = 3;

        var mesh = new Mesh();
        mesh.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;

        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();

        return mesh;
    }

}
