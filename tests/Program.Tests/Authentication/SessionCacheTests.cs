using System;
using System.Threading.Tasks;
using System.Linq;
using System.Net.Http;
using Authentication;
using Stubs.Web;
using Xunit;

namespace Program.Tests.Authentication
{
    public class SessionCacheTests
    {
        static int Logins(MagnetServer server) => server.Requests.Count(r => r == "POST /oauth/token");

        [Fact]
        public async Task UploadCheckLogsInOnceAndGivesTheCachedOwnerAndToken()
        {
            using (var server = new MagnetServer())
            using (var http = new HttpClient())
            {
                string authUri = server.BaseUrl + "oauth/token";
                var first = MagnetClientTests.Ok(await SessionCache.UploadCheck(http, authUri, default));
                var second = MagnetClientTests.Ok(await SessionCache.UploadCheck(http, authUri, default));
                Assert.Equal(first, second);
                Assert.Equal(1, Logins(server));

                // TokenService is 018's twin: same pair order (owner id, token).
                var twin = MagnetClientTests.Ok(await App.TokenService.auth(http, authUri, default));
                Assert.Equal(first.Item1, twin.Item1);
                Assert.NotEqual(first.Item2, twin.Item2);
            }
        }

        [Fact]
        public async Task UploadCheckLogsInAgainWhenExpiredOrAtAnotherServerAndCachesNoRefusal()
        {
            using (var server = new MagnetServer { TokenLifetime = TimeSpan.Zero })
            using (var other = new MagnetServer())
            using (var http = new HttpClient())
            {
                string authUri = server.BaseUrl + "oauth/token";
                MagnetClientTests.Ok(await SessionCache.UploadCheck(http, authUri, default));
                MagnetClientTests.Ok(await SessionCache.UploadCheck(http, authUri, default));
                Assert.Equal(2, Logins(server));

                var refused = MagnetClientTests.Error(await SessionCache.UploadCheck(http, other.BaseUrl + "oauth/nothing", default));
                Assert.StartsWith("Error: NotFound", refused.Message);
                MagnetClientTests.Ok(await SessionCache.UploadCheck(http, other.BaseUrl + "oauth/token", default));
                Assert.Equal(1, Logins(other));
            }
        }
    }
}
