/*
 * Randomly lets colliding objects pass through this collider. Each qualifying collision has a
 * FallChance probability of permanently turning off collision between that pair with
 * Physics2D.IgnoreCollision. With SkipOnStart nothing qualifies during the first three seconds,
 * and with OnlyDecorativeCollision only objects on the NoCharsCollision layer do.
 */
using System.Collections;
using UnityEngine;

public class PartialCollision : MonoBehaviour
{
	[Tooltip("Give a time on start, so placed collisions will collide anyway")]
	public bool SkipOnStart = true;
	[Range(0, 1)]
	public float FallChance = 0.2f;
	public bool OnlyDecorativeCollision = true;

	private bool _skipped;
	private Collider2D _thisCollider;

	private void Start()
	{
		_thisCollider = GetComponent<Collider2D>();

		if (SkipOnStart)
		{
			StartCoroutine(SkipOnStartTimer());
		}
	}

	private IEnumerator SkipOnStartTimer()
	{
		yield return new WaitForSeconds(3f);
		_skipped = true;
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (OnlyDecorativeCollision && collision.gameObject.layer != LayerMask.NameToLayer("NoCharsCollision"))
		{
			return;
		}
		if (SkipOnStart && !_skipped)
		{
			return;
		}

		// Random.value lies between 0 and 1, so a FallChance of 0.2 drops roughly one qualifying
		// collision in five.
		bool skipCollider = Random.value <= FallChance;
		if (skipCollider)
		{
			Physics2D.IgnoreCollision(collision.collider, _thisCollider);
		}
	}
}
