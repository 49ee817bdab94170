/*
 * One chat entry: a role name and its text content.
 */
using Newtonsoft.Json;

namespace MyMicroBalance.Function.AiAgent
{
    public class AiAgentChatMessage
    {
        public string Role { get; set; }
        public string Content { get; set; }
    }
}
