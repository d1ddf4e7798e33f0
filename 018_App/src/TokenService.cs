/*
 * Gets a client-credentials access token and caches it in static fields, so later calls reuse it
 * while hasValidToken allows. On a cache miss it posts a form to the given URL, stores the values
 * from the JSON reply and returns the owner id and token. Failures come back as an Exception value
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SharedUtils;

namespace App
{
    public static partial class TokenService
    {
        private static string client_id;
        private static DateTime client_expiration;
        private static string client_secret;
        private static string owner_id;

        public static async Task<Union2<Tuple<string, string>, Exception>> auth(HttpClient httpClient, string url,
            CancellationToken cancellationToken)
        {
            // The pair is owner id first, then access token, as the callers take it (URL, header).
            if (hasValidToken()) return Tuple.Create(owner_id, client_id);

            try
            {
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("grant_type", "client_credentials"),
                    new KeyValuePair<string, string>("client_id", "YOUR_CLIENT_ID"),
                    new KeyValuePair<string, string>("client_secret", "YOUR_CLIENT_SECRET")
                });
                var resp = await httpClient.PostAsync(url, content, cancellationToken).ConfigureAwait(false);
                if (resp.IsSuccessStatusCode)
                {
                    dynamic deserialized =
                        JsonConvert.DeserializeObject<object>(resp.Content.ReadAsStringAsync().Result);

                    // The fields are written one at a time, so a missing key throws partway
                    // through and leaves the fields already written updated.
                    client_id = deserialized.GetValue("access_token").ToString();
                    var expiresIn = deserialized.GetValue("expires_in").ToString();
                    client_secret = deserialized.GetValue("refresh_token")?.ToString();
                    owner_id = deserialized.GetValue("owner_id").ToString();
                    // An expires_in of 3600 sets the expiration one hour after local now; a value
                    // that is not a number throws and is returned by the catch.
                    client_expiration = DateTime.Now.AddSeconds(double.Parse(expiresIn));
                    return Tuple.Create(owner_id, client_id);
                }

                // A failed status leaves the cached fields untouched.
                return new Exception(resp.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e;
            }
        }
    }
}
