/*
 * Options for the section named by SectionName, holding a string-to-string API key map that starts
 * empty.
 */
using System.Collections.Generic;

namespace CYVITIX.TelephonyEvent.Contract.Configuration
{
    public class VoipConfiguration
    {
        public const string SectionName = "Voip";
        
        public Dictionary<string, string> ApiKeyDictionary { get; set; } = new();
    }
}
