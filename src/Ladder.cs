/*
 * Sets up a climbable ladder. On wake it tags the object with a Ladder event trigger. When the
 * ladder is on an edge it also switches on a child enemy hard-restrictor, and it enables an
 * interactive trigger that disables itself on interaction. Climbing code reads the heights of the
 * ground and top markers, the ladder's x centre and whether a lid is shut through the properties.
 * Editor gizmos draw an icon for the setup and the climb span.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class Ladder : MonoBehaviour
{
    public LadderOrientation Orientation;
    [Tooltip("If ladder is on the edge hero climb down automatically. On the top activates enemy restrictor")] 
    public bool OnTheEdge = true;
    public float SpeedFactor = 1f;
    [Space]
    public Door Lid;
    [SerializeField, FormerlySerializedAs("Ground"), MustBeAssigned]
    private Transform _ground;
    [SerializeField, FormerlySerializedAs("Top"), MustBeAssigned]
    private Transform _top;
    public bool DisableStepSounds;
    public Sound OverrideStepSound;

    private InteractiveTrigger _trigger;
    
    public bool IsCentral { get { return Orientation == LadderOrientation.Central; } }

    public float GroundPoint { get { return _ground.position.y; } }
    public float TopPoint {  get { return _top.position.y; } }
    public Vector2 TopPosition { get { return _top.position; } }
    public float CentralPoint { get { return transform.position.x; } }
    /// <summary>
    /// A ladder without a lid is never closed. With a lid, it is closed only while that lid is not
    /// open.
    /// </summary>
    public bool IsClosed { get { return Lid != null && Lid.IsOpen == false;} }
    
    
    void Awake()
    {
        gameObject.GetOrAddComponent<EventTrigger>().Type = EventTriggerType.Ladder;
        // A central ladder is never treated as an edge; this runs before the restrictor is
        // activated, so a Central ladder with OnTheEdge ticked switches no restrictor on.
        if (Orientation == LadderOrientation.Central)
            OnTheEdge = false;
        ActivateRestrictorOnEdge();
        // The trigger is kept so ClearRelatedFores can notify its listeners later.
        _trigger = gameObject.EnableInteractiveTrigger(InteractiveTriggerType.DisableOnInteract);
    }

    private void ActivateRestrictorOnEdge()
    {
        if (!OnTheEdge) return;
        
        // Single throws unless exactly one child trigger has the EnemyHardRestrictor type.
        // Inactive children are searched too (the true argument), so a restrictor that is disabled
        // in the scene can still be found and switched on.
        var restrictor = GetComponentsInChildren<EventTrigger>(true)
            .Single(t => t.Type == EventTriggerType.EnemyHardRestrictor);
        restrictor.gameObject.SetActive(true);
    }
    

    public void ClearRelatedFores()
    {
        // This uses the trigger stored in Awake, so it must not be called before Awake has run.
        _trigger.NotifyListeners();
    }

    void OnDrawGizmos()
    {
        // The icon name is built from orientation, edge flag and lid, then replaced outright for
        // Central and SetOne, e.g. PlayerAtLeft on the edge with a lid gives "llel.png".
        var iconName = "l";

        float shiftX;
        switch (Orientation)
        {
            case LadderOrientation.PlayerAtLeft:
                iconName += "l";
                // Left and right ladders draw the icon 0.8 units to that side. Every other
                // orientation draws it at the ladder's position.
                shiftX = -0.8f;
                break;
            case LadderOrientation.PlayerAtRight:
                iconName += "r";
                shiftX = 0.8f;
                break;
            default:
                shiftX = 0;
                break;

        }

        iconName += OnTheEdge ? "e" : "ne";
        if (Lid != null)
            iconName += "l";
        if (Orientation == LadderOrientation.Central)
            iconName = "lc";
        if (Orientation == LadderOrientation.SetOne)
            iconName = "ln";
        iconName += ".png";
        Gizmos.DrawIcon(transform.position.OffsetX(shiftX), iconName);
			
        Gizmos.color = Color.green.WithAlphaSetTo(0.3f);
        // Gizmos also draw while the markers are unassigned, so each line is drawn only when the
        // markers it needs exist.
        if (_top != null && _ground != null)
            Gizmos.DrawLine(_top.transform.position, _ground.transform.position);

        Gizmos.color = Color.cyan.WithAlphaSetTo(0.4f);
        // Short 1.5-unit horizontal ticks mark the top and ground levels.
        if (_top != null) Gizmos.DrawLine(_top.position.OffsetX(-0.75f), _top.position.OffsetX(0.75f));
        if (_ground != null) Gizmos.DrawLine(_ground.position.OffsetX(-0.75f), _ground.position.OffsetX(0.75f));
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        // The lid of the selected ladder is outlined with a 2 by 1 wire box.
        if (Lid != null) Gizmos.DrawWireCube(Lid.transform.position, new Vector3(2f,1f,1f));
    }
}
