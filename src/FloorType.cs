/*
 * Floor surface kinds numbered 0 to 4, with Wall set apart at 1000.
 */
using UnityEngine;

public enum FloorType
{
    Indoor = 0,
    Outdoor = 1,
    Squashy = 2,
    Snow = 3,
    Sand = 4,
    Wall = 1000,
}
