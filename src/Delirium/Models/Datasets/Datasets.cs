/*
 * Dictionary of datasets by id whose indexer throws ArgumentException naming the dataset type for
 * a null, empty or absent key; it hides the base indexer, so access through a Dictionary reference
 * skips these checks.
 */
using System;
using System.Collections.Generic;

namespace Delirium.Models.Datasets
{
    public class Datasets<T> : Dictionary<string, T> where T : IDataset
    {
        public new T this[string key]
        {
            get
            {
                if (string.IsNullOrEmpty(key))
                    throw new ArgumentException($"Dataset: {typeof(T)} | Key is null or empty");
                
                if (!ContainsKey(key))
                    throw new ArgumentException($"Dataset: {typeof(T)} | Key: {key} not found");
                
                return base[key];
            }
        }
    }
}
