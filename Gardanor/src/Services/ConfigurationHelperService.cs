/*
 * Reads settings from a JSON file embedded in the assembly as a resource. Each call reopens and
 * reparses the whole resource, so nothing is cached. The JSON must be a flat object whose values
 * are all strings, or deserialization throws.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Gardanor.Services
{

    public class ConfigurationHelperService
    {
        private static readonly string ConfigResourceName = "Gardanor.appsettings.json";

        public ConfigurationHelperService()
        {
        }

        public static string GetSetting(string key)
        {
           
            var assembly = Assembly.GetExecutingAssembly();
            using (Stream stream = assembly.GetManifestResourceStream(ConfigResourceName))
            {
                // A missing resource throws here rather than returning null, so the caller cannot
                // read any setting.
                if (stream == null)
                    throw new Exception($"Embedded resource not found: {ConfigResourceName}");

                using (var reader = new StreamReader(stream))
                {
                    string json = reader.ReadToEnd();
                    var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                    // A missing key, or a document that is JSON null, gives null.
                    return dict != null && dict.ContainsKey(key) ? dict[key] : null;
                }
            }
        }


        public static byte[] GetSettingAsBytes(string key)
        {
            // A missing key passes null to FromBase64String, which throws ArgumentNullException;
            // malformed text throws FormatException.
            string base64 = GetSetting(key);
            return Convert.FromBase64String(base64);
        }

    }


}
