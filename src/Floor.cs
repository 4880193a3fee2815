/*
 * On start, gives a Wall floor's collider the shared wall physics material; other floor types keep
 * their own.
 */
using UnityEngine;

public class Floor : MonoBehaviour 
{
    public FloorType FloorType = FloorType.Outdoor;

    void Start()
    {
        if (FloorType != FloorType.Wall)
        {
            return;
        }

        var collider = GetComponent<Collider2D>();
        collider.sharedMaterial = GameManager.References.MaterialWall;
    }
}
