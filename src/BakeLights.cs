/*
 * An empty MonoBehaviour that adds no behaviour beyond being attachable to a GameObject.
 */
using SolteTo; using UnityEngine;

public class BakeLights : MonoBehaviour
{
}
