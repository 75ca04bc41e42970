/*
 * Options for the configuration section named by SectionName: a trust token and a string-to-string
 * API key map, both empty by default.
 */
using System.Collections.Generic;

namespace CYVITIX.TelephonyEvent.Contract.Configuration
{
    public class Five9Configuration
    {
        public const string SectionName = "Five9";
        
        public string TrustToken { get; set; } = string.Empty;
        public Dictionary<string, string> ApiKeyDictionary { get; set; } = new();
    }
}
