/*
 * Drives the player's ladder climbing each frame. Update asks CalculateLadderMovement to compare
 * input and foot and hand positions with the ladder in sight, decide whether to grab, leave or
 * climb, and return a direction, which SetClimbSpeed turns into the player's overridden vertical
 * speed. Setting OnLadder switches the player's physics, colliders and animation through
 * SetPlayerState. Side ladders are left at the top through the LadderUp animation, whose frame
 * numbers go to ProcessClimbUpAnimation and ProcessClimbDownAnimation; these nudge the player in
 * fixed steps and block movement until frame -1. All player state is read and written through
 * GameManager.Player.
 */
using UnityEngine;

public class PlayerOnLadder : MonoBehaviour
{
    /// <summary>
    /// Step sound used when the ladder has no override sound and doesn't disable step sounds.
    /// </summary>
    public Sound ClimbSounds;

    [SerializeField, MustBeAssigned]
    private Transform _footsPosition;

    private bool _onLadder;
    /// <summary>
    /// _ladderInSight holds the ladder currently seen and can become null; _latestLadder keeps the
    /// last non-null one so an attached player still has a ladder.
    /// </summary>
    private Ladder _ladderInSight, _latestLadder;
    /// <summary>
    /// Set from frame 0 to frame -1 of a climb animation; while set, CalculateLadderMovement
    /// returns None, so input can't move the player mid-animation.
    /// </summary>
    private bool _climbAnimationInProcess;
    private SoundCaster _soundCaster;

    /// <summary>
    /// Anchor for TranslatePositionToLadder: GrabPoint and FootToTop keep the player's current
    /// height, and HandToTop also moves vertically so the hand ends at the ladder top.
    /// </summary>
    private enum TranslateTo
    {
        GrabPoint,
        HandToTop,
        FootToTop,
    }

    private enum ClimbDirection
    {
        Up,
        None,
        Down
    }

    public bool OnLadder
    {
        get
        {
            return _onLadder;
        }

        private set
        {
            // Ignored when no ladder is available, so the flag can't change without one;
            // SetPlayerState runs before _onLadder is updated.
            if (LadderInSight == null) return;

            SetPlayerState(value);

            if (value)
            {
                LadderInSight.ClearRelatedFores();
            }

            _onLadder = value;
        }
    }

    public bool OnCentralLedder
    {
        get
        {
            return OnLadder && LadderInSight.Orientation == LadderOrientation.Central;
        }
    }

    public bool OnSideLadder
    {
        get
        {
            return OnLadder && LadderInSight.Orientation != LadderOrientation.Central;
        }
    }

    public Ladder LadderInSight
    {
        get
        {
            // Off the ladder only the current sighting counts; on it, the last seen ladder stands
            // in when the sighting becomes null.
            if (!OnLadder) return _ladderInSight;
            return _ladderInSight ?? _latestLadder;
        }

        set
        {
            _ladderInSight = value;
            // Assigning null leaves _latestLadder untouched.
            if (value != null)
            {
                _latestLadder = value;
            }
        }
    }

    private LadderOrientation LadderOrientation
    {
        get
        {
            // Falls back to SetOne when no ladder is known.
            return LadderInSight != null ? LadderInSight.Orientation : LadderOrientation.SetOne;
        }
    }

    private void Update()
    {
        if (GameManager.Player.IsDead) return;
        if (LadderInSight == null) return;

        // Movement is decided first because it may attach or detach the player, and the two assert
        // steps then act on the updated state.
        var climbDirection = CalculateLadderMovement();
        SetClimbSpeed(climbDirection);
        AssetrPlayerItemHidden();
        AssertPlayerAlignedWithLadder();
    }

    private void SetClimbSpeed(ClimbDirection direction)
    {
        // No direction, no ladder or disabled input all set the overridden vertical speed to 0.
        if (direction == ClimbDirection.None || LadderInSight == null || GameManager.Player.InputDisabled)
        {
            GameManager.Player.OverridedVerticalSpeed = 0;
        }
        else
        {
            // Speed is RunSpeed scaled by the ladder's SpeedFactor, e.g. 4 × 0.5 gives 2 going up
            // or -2 going down.
            GameManager.Player.OverridedVerticalSpeed = direction == ClimbDirection.Up ? GameManager.Player.RunSpeed * LadderInSight.SpeedFactor : -GameManager.Player.RunSpeed * LadderInSight.SpeedFactor;
        }
    }

    /// <summary>
    /// Runs every frame, so the held item stays hidden on a side ladder; this method only ever
    /// hides it.
    /// </summary>
    private void AssetrPlayerItemHidden()
    {
        if (OnSideLadder && !GameManager.Player.Hand.ItemHidden)
        {
            GameManager.Player.Hand.ItemHidden = true;
        }
    }

    private void AssertPlayerAlignedWithLadder()
    {
        if (!OnCentralLedder) return;

        // Whenever the player's x differs from CentralPoint, it is snapped to the ladder
        // transform's x.
        var playerAlignedWithLadderCenter = Mathf.Approximately(GameManager.Player.transform.position.x, LadderInSight.CentralPoint);

        if (!playerAlignedWithLadderCenter)
        {
            GameManager.Player.transform.SetX(LadderInSight.transform.position.x);
        }
    }

    /// <summary>
    /// Switches between ladder movement and normal movement by turning the vertical speed override
    /// on or off and swapping colliders. Side ladders also lock turning, suppress the damage
    /// animation, set the ladder animator flag and flip the player to face the ladder, both on
    /// attach and on detach.
    /// </summary>
    private void SetPlayerState(bool onLadder)
    {
        GameManager.Player.UseOverridedVerticalSpeed = onLadder;

        GameManager.Player.SwitchColliders(!onLadder);

        if (!onLadder) GameManager.Player.OverridedVerticalSpeed = 0;

        if (LadderOrientation != LadderOrientation.Central)
        {
            GameManager.Player.PlayAnimationOnDamage = !onLadder;
            GameManager.Player.TurnDisabled = onLadder;
            GameManager.Player.Animator.SetBool(GameManager.AnimHash.LadderBool, onLadder);

            if (onLadder)
                GameManager.Player.Animator.Play(GameManager.AnimHash.LadderIdle, 0, 0);

            // A PlayerAtRight ladder needs the player facing left and a PlayerAtLeft ladder needs
            // facing right; any other case flips.
            bool playerIsFacingWrongDirectionLeftToRight = GameManager.Player.IsFacingRight && LadderOrientation == LadderOrientation.PlayerAtRight;
            bool playerIsFacingWrongDirectionRightToLeft = !GameManager.Player.IsFacingRight && LadderOrientation == LadderOrientation.PlayerAtLeft;

            if ((playerIsFacingWrongDirectionLeftToRight) || (playerIsFacingWrongDirectionRightToLeft))
            {
                GameManager.Player.FlipDirection();
            }
        }

        // Leaving a central ladder cancels upward velocity so the player doesn't keep rising;
        // downward velocity is kept.
        if (LadderOrientation == LadderOrientation.Central && !onLadder)
        {
            if (GameManager.Player.RigidBody.velocity.y > 0)
            {
                GameManager.Player.RigidBody.velocity = GameManager.Player.RigidBody.velocity.SetY(0);
            }
        }
    }

    /// <summary>
    /// Returns this frame's climb direction and attaches or detaches the player along the way. Off
    /// the ladder, a grab from the top is checked before a grab from the bottom; on it, leaving at
    /// the bottom is checked before leaving at the top, then plain down and up input.
    /// </summary>
    private ClimbDirection CalculateLadderMovement()
    {
        if (_climbAnimationInProcess) return ClimbDirection.None;
        // Horizontal closeness is required even while attached.
        if (!CloseEnoughToUseLadder) return ClimbDirection.None;

        if (!OnLadder)
        {
            if (GrabLadderFromTop)
            {
                OnLadder = true;
                // A side-ladder grab from the top starts the climb-down animation.
                if (OnSideLadder) GameManager.Player.Animator.Play(GameManager.AnimHash.LadderDown, 0, 0);
                return ClimbDirection.Down;
            }

            if (GrabLadderFromBottom)
            {
                OnLadder = true;

                return ClimbDirection.Up;
            }
        }
        else
        {
            if (DropLadderOnBottom)
            {
                OnLadder = false;
                return ClimbDirection.None;
            }

            if (DropLadderOnTop)
            {
                // A side ladder leaves through the LadderUp animation, and OnLadder is cleared on
                // its last frame; a central ladder lifts the feet onto TopPoint and detaches at
                // once.
                if (OnSideLadder)
                {
                    GameManager.Player.Animator.Play(GameManager.AnimHash.LadderUp, 0, 0);
                }
                else
                {
                    // E.g. feet at y 4.9 with TopPoint 5.0 moves the player up by 0.1.
                    GameManager.Player.transform.OffsetY(LadderInSight.TopPoint - _footsPosition.position.y);
                    OnLadder = false;
                }
                return ClimbDirection.Up;
            }

            if (GameManager.Input.Player.MoveDown())
            {
                // Near the bottom while already falling, colliders go back to their off-ladder
                // state, as on detach.
                bool footsOnTheLadderBottom = _footsPosition.position.y - LadderInSight.GroundPoint < 0.3f;
                bool playerMovingDownFast = GameManager.Player.RigidBody.velocity.y < 0;

                if (footsOnTheLadderBottom && playerMovingDownFast)
                {
                    GameManager.Player.SwitchColliders(true);
                }

                return ClimbDirection.Down;
            }

            if (GameManager.Input.Player.MoveUp())
            {
                // On a closed ladder, climbing up stops once the hand is within 1 unit of
                // TopPoint, e.g. hand at 9.3 and top at 10 gives None.
                bool playerGetToTopOfLadder = LadderInSight.IsClosed && Mathf.Abs(GameManager.Player.Hand.transform.position.y - LadderInSight.TopPoint) < 1f;

                if (!playerGetToTopOfLadder)
                {
                    // Below that point, colliders are kept in their on-ladder state while
                    // climbing.
                    GameManager.Player.SwitchColliders(false);
                }

                return playerGetToTopOfLadder ? ClimbDirection.None : ClimbDirection.Up;
            }
        }

        return ClimbDirection.None;
    }

    private float DistanceToLadder
    {
        get
        {
            // Signed: negative when the player is left of the ladder's CentralPoint.
            return GameManager.Player.transform.position.x - LadderInSight.CentralPoint;
        }
    }

    private bool CloseEnoughToUseLadder
    {
        get
        {
            // Central ladders need tighter alignment, 0.3 units against 0.75, e.g. 0.5 away
            // reaches only a non-central ladder.
            return Mathf.Abs(DistanceToLadder) <= (LadderInSight.IsCentral ? 0.3f : 0.75f);
        }
    }

    /// <summary>
    /// Feet count as on the top from 0.05 below TopPoint and above; the "nearly" variant below
    /// widens this to 0.2 below.
    /// </summary>
    private bool FootsOnLadderTop
    {
        get
        {
            return _footsPosition.position.y - LadderInSight.TopPoint >= -0.05;
        }
    }

    private bool FootsNearlyOnLadderTop
    {
        get
        {
            return _footsPosition.position.y - LadderInSight.TopPoint >= -0.2;
        }
    }

    private bool GrabLadderFromTop
    {
        get
        {
            if (!FootsOnLadderTop) return false;
            // A closed ladder can't be entered from the top.
            if (LadderInSight.IsClosed) return false;


            // Moving toward the ladder on its edge also grabs it: left of it moving right or right
            // of it moving left, e.g. DistanceToLadder -0.4 with CurrentSpeed 3.
            bool dropFromInclined = LadderInSight.OnTheEdge &&
                                    ((DistanceToLadder < 0 && GameManager.Player.CurrentSpeed > 0) ||
                                     (DistanceToLadder > 0 && GameManager.Player.CurrentSpeed < 0));

            return dropFromInclined || GameManager.Input.Player.MoveDown();
        }
    }

    private bool GrabLadderFromBottom
    {
        get
        {
            float footsDistanceToLadderBottom = _footsPosition.position.y - LadderInSight.GroundPoint;
            // Feet must lie in a narrow band at GroundPoint, from 0.2 below up to just under 0.01
            // above, e.g. 0.005 counts and 0.05 doesn't.
            bool footsOnTheLadderBottom = footsDistanceToLadderBottom < 0.01f && footsDistanceToLadderBottom > -0.2f;

            if (!footsOnTheLadderBottom) return false;

            return GameManager.Input.Player.MoveUp();
        }
    }

    private bool DropLadderOnBottom
    {
        get
        {
            // Holding up keeps the player on the ladder.
            if (GameManager.Input.Player.MoveUp()) return false;

            // Any foot height less than 0.25 above GroundPoint counts, with no lower limit, so
            // stepping off with down or sideways input works slightly higher than grabbing does.
            bool footsOnTheLadderBottom = _footsPosition.position.y - LadderInSight.GroundPoint < 0.25f;

            if (!footsOnTheLadderBottom) return false;

            bool playerMoveHorisontal = GameManager.Input.Player.MoveLeft() || GameManager.Input.Player.MoveRight();

            return GameManager.Input.Player.MoveDown() || playerMoveHorisontal;
        }
    }

    private bool DropLadderOnTop
    {
        get
        {
            // Holding down never leaves from the top.
            if (GameManager.Input.Player.MoveDown()) return false;

            bool handOnTheLadderTop = GameManager.Player.Hand.transform.position.y - LadderInSight.TopPoint > -0.25f;

            // Side ladders need the hand within 0.25 of TopPoint; central ladders need the feet
            // within 0.2 of it.
            if (OnSideLadder)
            {
                if (!handOnTheLadderTop) return false;
            }

            if (OnCentralLedder)
            {
                if (!FootsNearlyOnLadderTop) return false;
            }

            bool playerMoveHorisontal = GameManager.Input.Player.MoveLeft() || GameManager.Input.Player.MoveRight();

            // A central ladder is also left without up input when the feet reach the top, or are
            // nearly there while the player moves sideways.
            bool footsPosOnLadderTop = OnCentralLedder && (FootsOnLadderTop || (FootsNearlyOnLadderTop && playerMoveHorisontal));

            return GameManager.Input.Player.MoveUp() || footsPosOnLadderTop;
        }
    }

    public void ProcessClimbUpAnimation(int frame)
    {
        // Frame 666 snaps the hand onto the ladder top; legs are shown again only on the last
        // frame, -1.
        if (frame == 666) TranslatePositionToLadder(TranslateTo.HandToTop);

        GameManager.Player.AnimatorHandler.LegsVisible = frame == -1;

        ProcessAnimationTranslation(ClimbDirection.Up, frame);
    }

    public void ProcessClimbDownAnimation(int frame)
    {
        // On frame 1 the feet are first snapped beside the ladder top, and then the frame-1 step
        // is applied.
        if (frame == 1) TranslatePositionToLadder(TranslateTo.FootToTop);

        GameManager.Player.AnimatorHandler.LegsVisible = false;

        ProcessAnimationTranslation(ClimbDirection.Down, frame);
    }

    /// <summary>
    /// Frame 0 marks the animation as running; frame -1 ends it, and for climbing up also detaches
    /// the player. Each frame then shifts the player by a fixed step, mirrored on x when facing
    /// left, e.g. up frame 2 while facing left moves by (-0.4375, +0.2825).
    /// </summary>
    private void ProcessAnimationTranslation(ClimbDirection climbDirection, int frame)
    {
        if (frame == 0) _climbAnimationInProcess = true;

        if (frame == -1)
        {
            _climbAnimationInProcess = false;
            if (climbDirection == ClimbDirection.Up) OnLadder = false;
        }

        Vector2 translate;
        if (climbDirection == ClimbDirection.Up)
        {
            switch (frame)
            {
                case 1:
                    translate = new Vector2(0.125f, 0.1875f);
                    break;
                case 2:
                    translate = new Vector2(0.4375f, 0.2825f);
                    break;
                case 3:
                    translate = new Vector2(0.312f, 0.25f);
                    break;
                case 4:
                    translate = new Vector2(0.25f, 0.25f);
                    break;
                default:
                    translate = Vector2.zero;
                    break;
            }
        }
        else
        {
            switch (frame)
            {
                case 1:
                    translate = new Vector2(-0.0625f, -0.25f);
                    break;
                case 2:
                    translate = new Vector2(-0.3125f, -0.25f);
                    break;
                case 3:
                    translate = new Vector2(-0.4375f, -0.3125f);
                    break;
                case -1:
                    translate = new Vector2(-0.125f, -0.1875f);
                    break;
                default:
                    translate = Vector2.zero;
                    break;
            }
        }

        var xTranslate = translate.x;
        if (!GameManager.Player.IsFacingRight) xTranslate *= -1;

        Vector3 playerPosition = GameManager.Player.transform.position;

        GameManager.Player.transform.position = new Vector3(playerPosition.x + xTranslate, playerPosition.y + translate.y, playerPosition.z);
    }

    private void TranslatePositionToLadder(TranslateTo translateTo)
    {
        var playerPosition = GameManager.Player.transform.position;
        // GrabPoint first resets the hand's local x to 0.375, and stops there when no ladder is in
        // sight.
        if (translateTo == TranslateTo.GrabPoint)
        {
            Vector3 handLocalPosition = GameManager.Player.Hand.transform.localPosition;
            GameManager.Player.Hand.transform.localPosition = new Vector3(0.375f, handLocalPosition.y, handLocalPosition.z);

            if (LadderInSight == null) return;
        }

        // Afterwards the player faces right on a PlayerAtLeft ladder and left on any other
        // orientation.
        if ((LadderInSight.Orientation == LadderOrientation.PlayerAtLeft && !GameManager.Player.IsFacingRight) ||
            (LadderInSight.Orientation != LadderOrientation.PlayerAtLeft && GameManager.Player.IsFacingRight))
            GameManager.Player.FlipDirection();

        var handPosition = GameManager.Player.Hand.transform.position;
        var handToPlayerDistance = playerPosition - handPosition;
        Vector2 ladderTopPosition = LadderInSight.TopPosition;

        var footOffsetX = GameManager.Player.IsFacingRight ? 0.565f : -0.565f;
        // FootToTop puts the player 0.565 from TopPosition in the facing direction; other anchors
        // line the hand up with it, e.g. top x 3 with the hand 0.4 right of the player gives x
        // 2.6.
        float translateX = translateTo == TranslateTo.FootToTop ? ladderTopPosition.x + footOffsetX : ladderTopPosition.x + handToPlayerDistance.x;
        float translateY = translateTo == TranslateTo.HandToTop ? ladderTopPosition.y + handToPlayerDistance.y : playerPosition.y;
        GameManager.Player.transform.position = new Vector3(translateX, translateY, playerPosition.z);
    }

    public void GrabLadder()
    {
        TranslatePositionToLadder(TranslateTo.GrabPoint);
    }

    /// <summary>
    /// The child SoundCaster is looked up lazily and cast on each call; after that, one step sound
    /// plays unless the ladder disables them, and the ladder's override sound takes priority over
    /// ClimbSounds.
    /// </summary>
    public void LadderClimbSound()
    {
        if (LadderInSight == null) return;

        if (_soundCaster == null) _soundCaster = GetComponentInChildren<SoundCaster>();
        if (_soundCaster != null) _soundCaster.CastSound();

        if (LadderInSight.DisableStepSounds) return;

        if (SoundExtension.IsNotEmpty(LadderInSight.OverrideStepSound))
        {
            GameManager.Audio.Play(LadderInSight.OverrideStepSound, 0.2f, checkDuplicates: false);
        }
        else if (SoundExtension.IsNotEmpty(ClimbSounds))
        {
            GameManager.Audio.Play(ClimbSounds, 0.3f, checkDuplicates: false);
        }
    }
}
