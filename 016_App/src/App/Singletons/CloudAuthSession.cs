/*
 * Keeps a session id and credential key per instance, reads the stored credential when one exists,
 * and lazily sends a JSON POST built from the assigned payload, caching the reply. Response sends
 * only when a credential exists and the cache is empty, so Payload should be set before Response
 * is first read.
 */
using System;

namespace App.Singletons
{
    public sealed partial class CloudAuthSession : CloudSessionBase, IDisposable
    {
        public CloudAuthSession()
        {
            // Starting empty means the first Response read with a credential sends the request.
            cachedResponse = string.Empty;
            sessionId = SessionIdProvider.Create();
            credentialKey = Sentinel345.GetCredentialKey();
        }

        static CloudAuthSession()
        {
            isConfigured = true;
        }

        public string Credential
        {
            get
            {
                // Returns null instead of reading when the store lacks the key.
                if (CredentialStore.Contains(credentialKey))
                {
                    return InstanceHolder227.ReadCredential(credentialKey);
                }
                return null;
            }
        }

        public bool HasCredential
        {
            get
            {
                return CredentialStore.Contains(credentialKey);
            }
        }

        public string UnusedText
        {
            get
            {
                return null;
            }
        }

        public string Payload
        {
            set
            {
                payloadText = value;
            }
        }

        public void Dispose()
        {
        }

        public string Response
        {
            get
            {
                // After a reply that the check does not count as empty is cached, later reads
                // return it and do not resend, even if Payload changes.
                if (HasCredential && SingletonHolder023.IsEmpty(cachedResponse))
                {
                    cachedResponse = Sentinel412.SendRequest(credentialKey, payloadText, InstanceHolder424.GetEndpoint(), Autodesk.Revit.HttpMethod.Post, Autodesk.Revit.ParsingMode.Json, "", "");
                }
                return cachedResponse;
            }
        }
    }
}
