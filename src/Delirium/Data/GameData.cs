/*
 * Save data holding a version string and player data, with change detection: CheckChanged
 * serializes the whole object to JSON, takes its CRC-32 and compares it with the hash stored by
 * the previous call.
 */
namespace Delirium.Data
{
    using Player;
    using Newtonsoft.Json;

    public class GameData
    {
        [JsonIgnore]
        private string _currentHash;
        
        [JsonProperty]
        public string Version { get; set; }
        
        [JsonProperty]
        public PlayerData Player { get; set; }

        /// <summary>
        /// Returns true on the first call, since the stored hash starts null, and afterwards only
        /// when the serialized content differs from the last check.
        /// </summary>
        public bool CheckChanged()
        {
            var newHash = ComputeHash();
            
            if (_currentHash != newHash)
            {
                _currentHash = newHash;
                return true;
            }
            
            return false;
        }
        
        private string ComputeHash()
        {
            var json = JsonConvert.SerializeObject(this);
            var bytes = System.Text.Encoding.UTF8.GetBytes(json);
            
            uint crc = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var j = 0; j < 8; j++)
                    crc = (crc >> 1) ^ (0xEDB88320 & ~((crc & 1) - 1));
            }
            crc ^= 0xFFFFFFFF;
            
            return crc.ToString("X");
        }
    }
}
