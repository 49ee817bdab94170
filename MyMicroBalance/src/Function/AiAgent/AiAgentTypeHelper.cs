using System;

namespace MyMicroBalance.Function.AiAgent
{
    public static class AiAgentTypeHelper
    {
        public static AiAgentType FromString(string type)
        {
            if (string.IsNullOrWhiteSpace(type))
                throw new ArgumentException("Der Agent-Typ darf nicht leer sein.", nameof(type));

            // Input is trimmed and matched case-insensitively. Enum.TryParse also accepts numeric
            // strings such as "3", even when no member has that value.
            if (Enum.TryParse(type.Trim(), ignoreCase: true, out AiAgentType result))
                return result;

            // Falls der Typ nicht gefunden wird, werfen wir eine Exception statt Fallback
            throw new ArgumentException($"Unbekannter AiAgentType: {type}", nameof(type));
        }
    }
}
