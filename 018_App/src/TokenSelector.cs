/*
 * Yields the tokens that a JSONPath expression matches in a JObject.
 */
namespace App {
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Newtonsoft.Json.Linq;

    public sealed class TokenSelector {
        public IWin32Window ParentWindow;

        public IEnumerable<JToken> SelectTokens(string path, JObject jobject) {
            // Runs lazily, so the path is only evaluated once the caller starts enumerating.
            foreach (var token in jobject.SelectTokens(path)) {
                yield return token;
            }
        }
    }
}
