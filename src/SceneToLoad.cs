/*
 * Scene choices where Previous is -1, so Same, Next and First follow as 0, 1 and 2.
 */
using UnityEngine;

public enum SceneToLoad
{
    Previous = -1,
    Same,
    Next,
    First
}
