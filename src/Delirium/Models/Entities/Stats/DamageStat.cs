/*
 * Damage amount fixed by the constructor, since the setter is private and nothing else sets it.
 */
namespace Delirium.Models.Entities.Stats
{
    public class DamageStat
    {
        public DamageStat(float amount)
        {
            Amount = amount;
        }
        
        public float Amount { get; private set; }
    }
}
