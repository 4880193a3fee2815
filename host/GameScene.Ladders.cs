using UnityEngine;

namespace Host
{
    /// <summary>
    /// The ways up: ladders (W and S climb them) and the lofts they lead to.
    /// </summary>
    public sealed partial class GameScene
    {
        /// <summary>A ladder at <paramref name="x"/> from the ground line (y -0.9) up to a loft
        /// whose floor's top is <paramref name="top"/>, over <paramref name="loftFrom"/>..<paramref name="loftTo"/>.
        /// A central ladder is climbed straight; a side one (the hero at its left or right) with
        /// the mount and dismount animations, and stands at the loft's edge, where its enemy
        /// restrictor (an inactive child the ladder switches on) keeps enemies on the loft.</summary>
        public Ladder Ladder(string name, float x, float top, LadderOrientation orientation, float loftFrom, float loftTo)
        {
            Floor(name + " Loft", (loftFrom + loftTo) / 2f, top - 0.25f, loftTo - loftFrom, 0.5f).FloorType = FloorType.Indoor;
            var go = Make.Go(name, Static);
            go.SetActive(false);
            go.transform.position = new Vector3(x, (top - 0.9f) / 2f, 0f);
            Make.Box(go, 0.6f, top + 1.9f, true);
            var ground = Make.Go("Ground", go.transform).transform;
            ground.position = new Vector3(x, -0.9f, 0f);
            var topPoint = Make.Go("Top", go.transform).transform;
            topPoint.position = new Vector3(x, top, 0f);
            var ladder = go.AddComponent<global::Ladder>().Set("_ground", ground).Set("_top", topPoint);
            ladder.Orientation = orientation;
            if (orientation != LadderOrientation.Central)
            {
                var restrictor = Make.Go("Enemy Restrictor", go.transform);
                restrictor.SetActive(false);
                restrictor.transform.position = new Vector3(x, top + 0.9f, 0f);
                Make.Box(restrictor, 1f, 2f, true);
                restrictor.AddComponent<EventTrigger>().Type = EventTriggerType.EnemyHardRestrictor;
            }
            go.SetActive(true);
            return ladder;
        }
    }
}
