/*
 * Typed readers over a Newtonsoft JObject that do not throw for a null object, a missing key or a
 * token of the wrong JSON type, and return null, false or a default instead. Each getter checks
 * the token's JTokenType before converting, so a value stored as a different JSON type counts as
 * absent rather than being coerced. GetString builds on TryGetString, while the other getters
 * repeat the null and lookup checks themselves.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Delirium.Shared
{
    public static class NodeExtensions
    {
        /// <summary>
        /// 从 JObject 获取列表，不存在或类型错误时返回 null
        /// </summary>
        public static List<T> GetList<T>(this JObject jObject, string key)
        {
            if (jObject == null)
            {
                return null;
            }

            // Only a JSON array passes this check; an element that cannot convert to T still makes
            // ToObject throw.
            if (!jObject.TryGetValue(key, out var jToken) || jToken.Type != JTokenType.Array)
            {
                return null;
            }

            return jToken.ToObject<List<T>>();
        }

        /// <summary>
        /// 从 JObject 获取字符串，不存在或类型错误时返回默认值
        /// </summary>
        public static string GetString(this JObject jObject, string key, string defaultValue = "")
        {
            return jObject.TryGetString(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// 尝试获取字符串值
        /// </summary>
        public static bool TryGetString(this JObject jObject, string key, out string value)
        {
            value = null;

            if (jObject == null)
            {
                return false;
            }

            // A JSON number or null under the key counts as failure, so GetString returns the
            // default rather than that token's text.
            if (!jObject.TryGetValue(key, out var jToken) || jToken.Type != JTokenType.String)
            {
                return false;
            }

            value = jToken.Value<string>();
            return true;
        }

        /// <summary>
        /// 从 JObject 获取整数值，不存在或类型错误时返回默认值
        /// </summary>
        public static int GetInt(this JObject jObject, string key, int defaultValue = 0)
        {
            if (jObject == null)
            {
                return defaultValue;
            }

            if (!jObject.TryGetValue(key, out var jToken))
            {
                return defaultValue;
            }

            // Only Integer tokens are read; 3.0 is a Float token and yields defaultValue.
            return jToken.Type != JTokenType.Integer ? defaultValue : jToken.Value<int>();
        }

        /// <summary>
        /// 从 JObject 获取浮点数值，不存在或类型错误时返回默认值
        /// </summary>
        public static float GetFloat(this JObject jObject, string key, float defaultValue = 0f)
        {
            if (jObject == null)
            {
                return defaultValue;
            }

            if (!jObject.TryGetValue(key, out var jToken))
            {
                return defaultValue;
            }

            // Integer tokens are accepted too, so a JSON 5 reads as 5f, while a numeric string
            // such as "1.5" yields defaultValue.
            return 
                jToken.Type != JTokenType.Float 
                && jToken.Type != JTokenType.Integer ? defaultValue : jToken.Value<float>();
        }

        /// <summary>
        /// 获取泛型值，类型不匹配时返回默认值
        /// </summary>
        public static T GetValue<T>(this JObject jObject, string key)
        {
            if (jObject == null)
            {
                return default; // 返回 T 的默认值
            }

            if (!jObject.TryGetValue(key, out var jToken))
            {
                return default;
            }

            // Only JSON objects are converted; arrays and primitives give default(T), which is
            // null for reference types.
            return jToken.Type != JTokenType.Object ? default : jToken.ToObject<T>();
        }

        /// <summary>
        /// 获取枚举值，类型不匹配时返回默认值
        /// </summary>
        public static T GetEnumValue<T>(this JObject jObject, string key) where T : struct
        {
            if (jObject == null)
            {
                return default; // 返回 T 的默认值
            }

            if (!jObject.TryGetValue(key, out var jToken))
            {
                return default;
            }

            // A number converts straight to T, while a string is parsed case-insensitively against
            // the member names.
            if (jToken.Type == JTokenType.Integer)
            {
                return jToken.ToObject<T>();
            }
            
            if (jToken.Type == JTokenType.String && Enum.TryParse(jToken.ToString(), true, out T result))
            {
                return result;
            }

            // Anything else, including a name that matches no member, gives default(T), the enum's
            // zero value.
            return default;
        }
    }
}
