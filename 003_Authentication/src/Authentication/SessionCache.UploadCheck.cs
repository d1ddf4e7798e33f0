using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SharedUtils;

namespace Authentication
{
    public static partial class SessionCache
    {
        private static string cachedAuthUri;
        private static DateTime cachedUntil;

        /// <summary>
        /// Logs in at authUri (the client-credentials form of 018's TokenService) and returns
        /// (owner id, token). The pair is kept until the token expires and is given again without
        /// a request for the same authUri. A refused login or a failed send comes back as the
        /// Exception and leaves the cache as it was.
        /// </summary>
        public static async Task<Union2<Tuple<string, string>, Exception>> UploadCheck(HttpClient httpClient, string authUri, CancellationToken cancellationToken)
        {
            if (cachedToken != null && cachedAuthUri == authUri && DateTime.Now < cachedUntil)
            {
                return Tuple.Create(cachedUserName, cachedToken);
            }
            try
            {
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("grant_type", "client_credentials"),
                    new KeyValuePair<string, string>("client_id", "YOUR_CLIENT_ID"),
                    new KeyValuePair<string, string>("client_secret", "YOUR_CLIENT_SECRET")
                });
                var resp = await httpClient.PostAsync(authUri, content, cancellationToken).ConfigureAwait(false);
                string body = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode)
                {
                    return new Exception($"Error: {resp.StatusCode} -- {body}");
                }
                var json = JObject.Parse(body);
                string token = (string)json["access_token"];
                string ownerId = (string)json["owner_id"];
                if (String.IsNullOrEmpty(token) || String.IsNullOrEmpty(ownerId))
                {
                    return new KeyNotFoundException("access_token/owner_id");
                }
                cachedAt = DateTime.Now;
                cachedUntil = cachedAt.AddSeconds((double)json["expires_in"]);
                cachedToken = token;
                cachedUserName = ownerId;
                cachedAuthUri = authUri;
                return Tuple.Create(ownerId, token);
            }
            catch (Exception e)
            {
                return e;
            }
        }
    }
}
