/*
 * Saves objects as indented camelCase JSON files in one directory and reads them back. Writing and
 * reading use the same settings, so whatever Save writes can be read back by TryLoad or
 * Deserialize. The directory is fixed at construction, and each method combines its file name or
 * search pattern with it.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Delirium.Services
{
    public class FileStorage
    {
        /// <summary>
        /// Null and default values are left out of written files. On reading, IgnoreAndPopulate
        /// fills members missing from the JSON with their DefaultValue attribute values. Reference
        /// loops are skipped instead of throwing.
        /// </summary>
        private static readonly JsonSerializerSettings SerializationSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.Indented,
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate
        };

        private readonly string _fullPath;

        public FileStorage(string rootPath, string directory)
        {
            _fullPath = Path.Combine(rootPath, directory);
            
            if (Directory.Exists(_fullPath) == false)
            {
                Directory.CreateDirectory(_fullPath);
            }
        }
        
        /// <summary>
        /// Unlike the two-argument constructor, this one does not create the directory, so Save
        /// throws if it is missing.
        /// </summary>
        public FileStorage(string path)
        {
            _fullPath = path;
        }

        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, SerializationSettings);
        }

        public string[] GetFiles(string searchPattern)
        {
            return Directory.GetFiles(_fullPath, searchPattern);
        }
        
        public void Save<T>(string fileName, T data)
        {
            var json = JsonConvert.SerializeObject(data, SerializationSettings);
            var path = Path.Combine(_fullPath, fileName);

            File.WriteAllText(path, json);
        }

        public bool TryLoad<T>(string fileName, out T data)
        {
            data = default;
            var path = Path.Combine(_fullPath, fileName);

            // A missing file returns false with data left at default. Malformed JSON is not caught
            // and throws to the caller.
            if (File.Exists(path))
            {
                var json = File.ReadAllText(path);
                data = JsonConvert.DeserializeObject<T>(json, SerializationSettings);
                return true;
            }

            return false;
        }
    }
}
