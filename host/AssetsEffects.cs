using UnityEngine;

namespace Host
{
    /// <summary>The effects' prefabs: an explosion's blast and the lighting system (GlobalReferences)
    /// that a scene with lighting makes.</summary>
    public static partial class Assets
    {
        private static GameObject _blast;

        /// <summary>The lighting system (LightingManager): the hero's lights following him and the
        /// flash a shot makes; the root's editor light is removed as it wakes.</summary>
        public static GameObject Lighting { get; private set; }

        private static void CreateEffects()
        {
            _blast = Make.Prefab("Explosion");
            Make.Renderer(_blast, "Explosion", "Foreground");
            Lighting = Make.Prefab("Lighting Manager", typeof(Light));
            var playerLights = Make.Go("Player Lights", Lighting.transform, typeof(Light), typeof(Follow));
            Lighting.AddComponent<LightingManager>().Set("_playerLights", playerLights.GetComponent<Follow>())
                .Set("_shootLightGO", Make.Prefab("Shoot Light", typeof(Light)));
        }

        /// <summary>Makes the object explode (Explodable): the blast's falloff, its effect and
        /// its sound.</summary>
        public static Explodable AddExplodable(GameObject go)
        {
            return go.AddComponent<Explodable>().Set("_blowCurve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)))
                .Set("_blowEffect", _blast).Set("_explosionSound", Sound.Wrap(AudioClip.Create("Explosion", 2f)));
        }
    }
}
