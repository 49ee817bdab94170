/*
 * Wraps an ordered list of chat messages and converts it to and from JSON with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MyMicroBalance.Function.AiAgent
{
    public class AiAgentChatDialog
    {
        /// <summary>
        /// The initializer gives FromJson an empty list when the JSON has no Messages property.
        /// </summary>
        public List<AiAgentChatMessage> Messages { get; set; } = new List<AiAgentChatMessage>();

        public string ToJson()
        {
            // Null or default-valued members, such as a message with no Role, are left out of the
            // indented output.
            return JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate});
        }

        public static AiAgentChatDialog FromJson(string json)
        {
            return JsonConvert.DeserializeObject<AiAgentChatDialog>(json);
        }
    }
}
