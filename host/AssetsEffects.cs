using UnityEngine;

namespace Host
{
    /// <summary>The effects' prefabs and materials: an explosion's blast, the lighting system
    /// (GlobalReferences) that a scene with lighting makes.</summary>
    public static partial class Assets
    {
        /// <summary>An explosion's effect (Explodable's _blowEffect): a particle burst.</summary>
        public static GameObject BlowEffect { get; private set; }

        /// <summary>The lighting system (LightingManager): the hero's lights following him and the
        /// flash a shot makes; the root's editor light is removed as it wakes.</summary>
        public static GameObject Lighting { get; private set; }

        private static void CreateEffects()
        {
            BlowEffect = Make.Prefab("Blow Effect", typeof(ParticleSystem));
            Lighting = Make.Prefab("Lighting Manager", typeof(Light));
            var playerLights = Make.Go("Player Lights", Lighting.transform, typeof(Light), typeof(Follow));
            Lighting.AddComponent<LightingManager>().Set("_playerLights", playerLights.GetComponent<Follow>())
                .Set("_shootLightGO", Make.Prefab("Shoot Light", typeof(Light)));
        }
    }
}
