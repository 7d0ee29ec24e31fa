/*
 * Entity definition built from one JSON node: the id passed in by References becomes Name, and the
 * node's health value becomes Health.
 */
using Newtonsoft.Json.Linq;
using Delirium.Shared;

namespace Delirium.Models.Datasets
{
    public class EntityDataset : IDataset
    {
        public readonly string Name;
        
        public readonly int Health;
        
        public EntityDataset(string id, JObject node)
        {
            Name = id;
            Health = node.GetInt("health");
        }
    }
}
