/*
 * Six passenger chatter event kinds, from NearDeath to SeenDanger, in the Passangers namespace.
 */
namespace Passangers
{
    public enum ChatterEventType
    {
        NearDeath, Hunger, OnDeath, OnHealed, OnFed, SeenDanger
    }
}
