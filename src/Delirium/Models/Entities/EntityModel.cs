/*
 * Runtime entity pairing its dataset with an EntityHealth started at the dataset's Health, which
 * must be above zero or EntityHealth throws.
 */
namespace Delirium.Models.Entities
{
    using Datasets;

    public class EntityModel
    {
        public readonly EntityHealth Health;
        public readonly EntityDataset Dataset;
        
        public EntityModel(EntityDataset dataset)
        {
            Dataset = dataset;
            Health = new(dataset.Health);
        }
    }
}
