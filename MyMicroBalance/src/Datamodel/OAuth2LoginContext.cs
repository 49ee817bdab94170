/*
 * Holds the identity data from an OAuth2 login. Every value is fixed at construction because the
 * setters are private.
 */
using System;

namespace MyMicroBalance.Datamodel
{
    public class OAuth2LoginContext
    {
        public OAuth2LoginContext(
            Guid legacyUserId,
            string authUserId,
            string email,
            string name,
            string clientId,
            string scope)
        {
            LegacyUserId = legacyUserId;
            // Each null string becomes an empty string, so the string properties are never null.
            // LegacyUserId is a Guid value and cannot be null.
            AuthUserId = authUserId ?? string.Empty;
            Email = email ?? string.Empty;
            Name = name ?? string.Empty;
            ClientId = clientId ?? string.Empty;
            Scope = scope ?? string.Empty;
        }

        public Guid LegacyUserId { get; private set; }
        public string AuthUserId { get; private set; }
        public string Email { get; private set; }
        public string Name { get; private set; }
        public string ClientId { get; private set; }
        public string Scope { get; private set; }
    }
}
