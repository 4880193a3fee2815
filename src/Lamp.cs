/*
 * A breakable lamp. On wake it registers as damageable and rolls against FlickChance to decide
 * whether a flicker coroutine runs. OnDestroyed notifies the interactive listener and plays a pop
 * sound. Notified, which is subscribed only while the lamp is enabled, starts the animator,
 * disables the collider and stops the flicker.
 */
using System.Collections;

using UnityEngine;

public class Lamp : MonoBehaviour, IDamagable
{	
	public Sprite LampOn, LampOff;
    
    [SerializeField] private Sound _pop;
    
    private Animator _animator;
    private SpriteRenderer _renderer;
    private InteractiveTriggerListener _listener;
    
    [Range(0f, 1f)][Space(20)]public float FlickChance = 0.1f;
    public float LongTime = 2f;
    public float ShortTime = 1f;
    public float MaxInRow = 2f;
    public float FlipChance = 0.9f;
    public float OffTime = 0.008f;
    

    private bool _flickering;
    
  
    void Awake ()
    {
        _animator = GetComponent<Animator>();
        _renderer = GetComponent<SpriteRenderer>();
        
        // With FlickChance at 0.1, about one lamp in ten flickers.
        _flickering = Random.value <= FlickChance;

        _listener = gameObject.InteractiveTriggerListener();
        _animator.enabled = false;

        Damagable.Register(gameObject, 1f);
        if(_flickering)
            StartCoroutine("FlickeringLogic");
    }

    /// <summary>
    /// Awake runs before OnEnable, so _listener already exists when the handler is attached.
    /// </summary>
    void OnEnable() { _listener.Notified += Notified; }
    void OnDisable() { _listener.Notified -= Notified; }

    public float OnDamaged(DamageIndo damage)
    {
        return 1f;
    }

    public void OnDestroyed(DamageIndo damage)
    {
        _listener.Notify();
        GameManager.Audio.Play(_pop);
    }

    void Notified(int i, bool loaded = false)
    {
        _animator.enabled = true;
        _animator.Play(GameManager.AnimHash.Play);
        GetComponent<Collider2D>().enabled = false;
        
        if(_flickering)
            StopCoroutine("FlickeringLogic");
    }
    
    private IEnumerator FlickeringLogic()
    {
        // _flickering is never cleared, so the loop ends only when it is stopped from Notified or
        // when the object is disabled or destroyed.
        while (_flickering)
        {
            // The pause between bursts is LongTime or ShortTime, with equal odds.
            yield return new WaitForSeconds(Random.value > 0.5f ? LongTime : ShortTime);
            int flickeringCount = 0;
			
            // Each blink continues with probability FlipChance, and the count test allows MaxInRow
            // + 1 blinks. With MaxInRow 2 a burst has at most 3 blinks, each lasting 2 × OffTime.
            while (flickeringCount <= MaxInRow)
            {
                float chance = Random.value;
                if (chance <= FlipChance)
                {
                    flickeringCount++;
                    _renderer.sprite = LampOff;
                    yield return new WaitForSeconds(OffTime);

                    _renderer.sprite = LampOn;
                    yield return new WaitForSeconds(OffTime);

                }
                else
                {
                    break;
                }
            }
        }
    }
}
