/*
 * Turns a dictionary of named JSON nodes into typed dataset collections. The constructor takes the
 * entities node out of the dictionary it was given. It reads each property of that node as one
 * entry keyed by the property name. It builds each entry by calling a dataset constructor chosen
 * by its parameter list. Nodes are removed as they are taken, so the dictionary passed in is
 * changed and each key can be taken only once.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Delirium.Models.Datasets
{
    public interface IDataset
    {
    }
    
    public class References
    {
        /// <summary>
        /// Held by reference, so removals made by TakeNode also change the caller's dictionary.
        /// </summary>
        private readonly IDictionary<string, JObject> _repositories;
        
        public readonly Datasets<EntityDataset> Entities;

        public References(IDictionary<string, JObject> repositories)
        {
            _repositories = repositories;
            Entities = CreateDatasets<EntityDataset>("entities");
        }

        private Datasets<T> CreateDatasets<T>(string key) where T : IDataset
        {
            JObject node = TakeNode(key);
            return BuildDatasets<T>(node);
        }

        private T CreateDataset<T>(string key) where T : IDataset
        {
            JObject node = TakeNode(key);
            return CreateDataset<T>(key, node);
        }

        /// <summary>
        /// Each property value must be a JSON object, or the cast throws InvalidCastException; for
        /// example {"player": {"health": 10}} yields one EntityDataset keyed player.
        /// </summary>
        private Datasets<T> BuildDatasets<T>(JObject node) where T : IDataset
        {
            Datasets<T> data = new();

            foreach (JProperty property in node.Properties())
            {
                var key = property.Name;
                var root = (JObject) property.Value;
                var dataset = CreateDataset<T>(key, root);
                data.Add(key, dataset);
            }

            return data;
        }

        /// <summary>
        /// Accepts public constructors shaped (JObject), (string, JObject), (JObject, References)
        /// or (string, JObject, References), passing the entry id, its node and this References.
        /// Any public constructor of another shape throws ArgumentOutOfRangeException;
        /// EntityDataset uses the (string, JObject) shape.
        /// </summary>
        private T CreateDataset<T>(string id, JObject node) where T : IDataset
        {
            T result = default;
            
            foreach (var constructor in typeof(T).GetConstructors())
            {
                var parameters = constructor.GetParameters();
                
                result = parameters.Length switch 
                {
                    1 when parameters[0].ParameterType == typeof(JObject) => 
                        (T)Activator.CreateInstance(typeof(T), node),
                    
                    2 when parameters[0].ParameterType == typeof(string) && parameters[1].ParameterType == typeof(JObject) =>
                        (T)Activator.CreateInstance(typeof(T), id, node),
                    
                    2 when parameters[0].ParameterType == typeof(JObject) && parameters[1].ParameterType == typeof(References) =>
                        (T)Activator.CreateInstance(typeof(T), node, this),
                    
                    3 when parameters[0].ParameterType == typeof(string) && parameters[1].ParameterType == typeof(JObject) && parameters[2].ParameterType == typeof(References) =>
                        (T)Activator.CreateInstance(typeof(T), id, node, this),
                    
                    _ => throw new ArgumentOutOfRangeException($"Dataset: {typeof(T)} | Invalid constructor parameters")
                };
            }

            return result;
        }

        private JObject TakeNode(string key)
        {
            // The node is removed while it is fetched, so asking for the same key twice throws
            // KeyNotFoundException.
            if (!_repositories.Remove(key, out var node))
                throw new KeyNotFoundException($"Key '{key}' not found in repositories");
            
            return node;
        }
    }
}
