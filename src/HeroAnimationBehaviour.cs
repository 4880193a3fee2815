/*
 * Attaches to player animator states and, on entering one, copies that state's checkboxes into the
 * player. These set leg visibility, hand item visibility, turning and healing. The state can also
 * grab a ladder and play reload sounds for the weapon in hand. A ladder state repeats the grab on
 * every update while the animator stays in it.
 */
using UnityEngine;

public class HeroAnimationBehaviour : StateMachineBehaviour
{
    public bool LegsVisible;

    public bool WeaponVisible;

    public bool TurnEnabled;

    [Space(20)]
    public bool Healing;

    [Space(20)]
    public bool GrabLadder;

    [Space(20)]
    public bool ReloadOpenSound;

    public bool ReloadInsertSound;
    public bool ReloadCloseSound;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.Player.AnimatorHandler.LegsVisible = LegsVisible;
        GameManager.Player.Hand.ItemHidden = !WeaponVisible;
        // Entering any weapon-visible state clears the weapon's reloading flag, so a reload ends
        // once the animation leaves the reload states.
        if (WeaponVisible && GameManager.Player.Hand.AsWeapon != null)
        {
            GameManager.Player.Hand.AsWeapon.IsReloading = false;
        }

        GameManager.Player.TurnDisabled = !TurnEnabled;
        GameManager.Player.IsHealing = Healing;
        if (GrabLadder)
        {
            GameManager.Player.LadderLogic.GrabLadder();
        }

        // Reload sounds play only when the hand holds a weapon. Each flag that is set plays its
        // own sound, so one state can trigger several.
        if (GameManager.Player.Hand.AsWeapon != null)
        {
            if (ReloadOpenSound)
            {
                GameManager.Audio.Play(
                    GameManager.Player.Hand.AsWeapon.ReloadBeforeInsertSounds, 1f, 1f, false);
            }

            if (ReloadInsertSound)
            {
                GameManager.Audio.Play(GameManager.Player.Hand.AsWeapon.ReloadInsertSounds, 1f, 1f, false);
            }

            if (ReloadCloseSound)
            {
                GameManager.Audio.Play(
                    GameManager.Player.Hand.AsWeapon.ReloadAfterInsertSounds, 1f, 1f, false);
            }
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The ladder is grabbed again every update, not just on entry.
        if (GrabLadder)
        {
            GameManager.Player.LadderLogic.GrabLadder();
        }
    }
}
