/*
 * Gives an enemy a burning, exploding behaviour. The first hit raises its run speed to a random
 * value around _damagedRunSpeed, switches on the "Damaged" animator layer and starts the burning
 * sound. Every hit also asks the Explodable component for a delayed explosion. Death explodes at
 * once.
 */
using UnityEngine;

public class EnemyExplodable : MonoBehaviour
{
	private Explodable _explodable;
	private int _damagedAnimLayer;
    private AudioSource _burningSound;

    [SerializeField] private float _damagedRunSpeed = 4f;

	public Enemy Enemy { get; private set; }

	private void Awake()
	{
		Enemy = GetComponent<Enemy>();
		_explodable = GetComponent<Explodable>();
        _burningSound = GetComponent<AudioSource>();
	}

    private bool _damaged;
	private void Start()
	{
		// The layer index is read in Start, after Enemy has cached its Animator in its own Awake.
		_damagedAnimLayer = Enemy.Animator.GetLayerIndex("Damaged");
	}

	public void OnDamage()
	{
        if (!_damaged)
        {
            _damaged = true;
            if (Enemy != null)
            {
                var speed = Random.Range(_damagedRunSpeed - Enemy.RunSpeedOffset, _damagedRunSpeed + Enemy.RunSpeedOffset);
                Enemy.RunSpeed = speed;
                Enemy.Animator.SetLayerWeight(_damagedAnimLayer, 1);
            }
            if (_burningSound != null)
            {
                _burningSound.Play();
            }
        }
        
		if(_explodable != null)
		{
			_explodable.StartDelayedExplode();
		}
	}

    public void OnDead(bool loadedState = false)
    {
        // loadedState is passed through when a dead enemy is restored from a save.
        _explodable.Explode(loadedState);
        Destroy(_burningSound);
    }

    private void ExplodeOnAttack()
    {
		_explodable.Explode(false);
    }
}
