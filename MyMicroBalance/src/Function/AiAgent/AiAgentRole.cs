namespace MyMicroBalance.Function.AiAgent
{
    public class AiAgentRole
    {
        /// <summary>
        /// These are const values, so code using them keeps the old value until it is recompiled.
        /// </summary>
        public const string USER = "user";           // Nachricht vom Benutzer
        public const string ASSISTANT = "assistant"; // Antwort von der KI
        public const string SYSTEM = "system";       // Systemnachricht, die den Kontext festlegt
        public const string SERVERINFO = "serverinfo"; // Zusätzliche Informationen vom Server (z.B. für Debugging)
        public const string ERROR = "error";         // Fehlermeldung von der KI oder vom Server
        public const string META = "meta";           // Metadata über den Chat (z.B. Zeitstempel, Benutzerinfo)
    }
}
