/*
 * An editor gizmo that draws two concentric spheres and raises Radius2 so it never falls below
 * Radius1.
 */
using UnityEngine;

public class MinMaxTest : MonoBehaviour
{
	public float Radius1;
	public float Radius2;

	private void OnDrawGizmos()
	{
		if (Radius1 > Radius2) Radius2 = Radius1;
		
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, Radius1);
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, Radius2);
	}
}
