/*
 * Wraps Json.NET with one shared settings object: Unity value types are written field by field,
 * date-like strings stay strings, and reference loops are dropped. The compressed pair adds gzip
 * and base64 on top. DeserializeCompressed hands its unpacked text to Deserialize, so both share
 * the same empty-input and error handling: they log and return default(T).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TELVEZO
{
    /// <summary>
    /// Turns objects into JSON text and back (dictionaries, lists, dates, vectors; [NonSerialized] fields are
    /// skipped), optionally gzipped into base64. Empty or unreadable input reads back as null.
    /// </summary>
    public class Serializer : SingletonInstance<Serializer>
    {
        /// <summary>
        /// Engine value types (Vector3, Quaternion, Color) are written by their fields, as Unity's serializer does.
        /// </summary>
        class EngineFieldsResolver : DefaultContractResolver
        {
            /// <summary>
            /// For a UnityEngine struct only public instance fields are written, so computed
            /// properties such as normalized or magnitude are left out. All other types keep
            /// Json.NET's default members.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type t) => t.IsValueType && t.Namespace == "UnityEngine"
                ? t.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList()
                : base.GetSerializableMembers(t);
        }

        /// <summary>
        /// DateParseHandling.None keeps ISO-looking strings as strings when they are read into
        /// object or JToken targets. ReferenceLoopHandling.Ignore skips a member that points back
        /// to an object already being written.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new EngineFieldsResolver(),
            DateParseHandling = DateParseHandling.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public string Serialize(object o)
        {
            return JsonConvert.SerializeObject(o, settings);
        }

        public T Deserialize<T>(string s)
        {
            // Null or empty text gives default(T): null for classes, the zero value for structs.
            if (string.IsNullOrEmpty(s)) return default(T);
            try
            {
                return JsonConvert.DeserializeObject<T>(s, settings);
            }
            catch (JsonException e)
            {
                // Only JsonException is caught here; any other exception reaches the caller.
                DebugLogger.LogError("Cannot read " + typeof(T).Name + ": " + e.Message, GetType().Name);
                return default(T);
            }
        }

        public string SerializeCompressed(object o)
        {
            var output = new MemoryStream();
            // The gzip stream must be disposed before ToArray, because disposing writes the final
            // compressed block. ToArray still works on the closed MemoryStream.
            using (var zip = new GZipStream(output, CompressionLevel.Optimal))
            {
                var bytes = Encoding.UTF8.GetBytes(Serialize(o));
                zip.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(output.ToArray());
        }

        public T DeserializeCompressed<T>(string s)
        {
            if (string.IsNullOrEmpty(s)) return default(T);
            try
            {
                // Text that is not base64 throws FormatException, and bytes that are not gzip
                // throw InvalidDataException; both are logged here.
                using (var zip = new GZipStream(new MemoryStream(Convert.FromBase64String(s)), CompressionMode.Decompress))
                using (var reader = new StreamReader(zip, Encoding.UTF8))
                {
                    return Deserialize<T>(reader.ReadToEnd());
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidDataException)
            {
                DebugLogger.LogError("Cannot unpack " + typeof(T).Name + ": " + e.Message, GetType().Name);
                return default(T);
            }
        }
    }
}
