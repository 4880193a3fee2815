/*
 * Serializable per-passenger record of death, first-run flag, and whole-number health and hunger.
 */
using System;

namespace Passangers
{
    [Serializable]
    public class PassangerSaveState 
    {
        public string Name;
        public bool IsDead;
        public bool FirstRoadPassed;
        public int Health;
        public int Hunger;
    }
}
