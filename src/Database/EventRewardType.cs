/*
 * Internal enumeration of three event reward kinds: GOLD, CASH and ENERGY.
 */
namespace Database
{
    internal enum EventRewardType
    {
        GOLD,
        CASH,
        ENERGY,
    };
}
