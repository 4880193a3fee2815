using UnityEngine;

/// <summary>
/// Draws the object's 2D collider shape as a mesh, for covers that have no sprite. Box and circle
/// colliders are filled; the mesh is in local space, so it follows the transform like the collider.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class ColliderToMesh : MonoBehaviour
{
    /// <summary>
    /// Number of triangles in the fan that fills a circle.
    /// </summary>
    private const int CircleSegments = 16;

    public void FillShape()
    {
        var mesh = new Mesh();
        var collider = GetComponent<Collider2D>();

        if (collider is BoxCollider2D box)
        {
            FillBox(mesh, box);
        }
        else if (collider is CircleCollider2D circle)
        {
            FillCircle(mesh, circle);
        }

        mesh.RecalculateBounds();
        GetComponent<MeshFilter>().sharedMesh = mesh;
    }

    public void ClearShape()
    {
        GetComponent<MeshFilter>().sharedMesh = null;
    }

    /// <summary>
    /// Four corners and two triangles, wound clockwise so they face the camera.
    /// </summary>
    private static void FillBox(Mesh mesh, BoxCollider2D box)
    {
        Vector2 min = box.offset - box.size * 0.5f;
        Vector2 max = box.offset + box.size * 0.5f;

        mesh.vertices = new[]
        {
            new Vector3(min.x, min.y),
            new Vector3(min.x, max.y),
            new Vector3(max.x, max.y),
            new Vector3(max.x, min.y)
        };
        mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
    }

    /// <summary>
    /// A fan around the centre: vertex 0 is the centre, the rest lie on the rim.
    /// </summary>
    private static void FillCircle(Mesh mesh, CircleCollider2D circle)
    {
        var vertices = new Vector3[CircleSegments + 1];
        var triangles = new int[CircleSegments * 3];

        vertices[0] = circle.offset;
        for (int i = 0; i < CircleSegments; i++)
        {
            float angle = i * 2f * Mathf.PI / CircleSegments;
            vertices[i + 1] = new Vector3(circle.offset.x + Mathf.Cos(angle) * circle.radius,
                circle.offset.y + Mathf.Sin(angle) * circle.radius);

            // Centre, next rim point, this rim point: clockwise, like the box.
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = (i + 1) % CircleSegments + 1;
            triangles[i * 3 + 2] = i + 1;
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;
    }
}
