/*
 * Holds an entity's stats, exposed through a read-only HealthStat field.
 */
namespace Delirium.Models.Entities.Stats
{
    public class EntityStats
    {
        public readonly HealthStat HealthStat;

        public EntityStats(EntityModel entity)
        {
            
        }
    }
}
