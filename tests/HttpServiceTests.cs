/*
 * Runs HttpService calls against a one-request LocalServer and checks the returned text and the
 * method, query or form body the server recorded.
 */
using System.Net;
using System.Threading.Tasks;
using ServicesInfos;
using Xunit;

namespace Services.Tests
{
    public class HttpServiceTests
    {
        [Fact]
        public async Task GetAsync_SendsQueryFromObject()
        {
            using (var server = new LocalServer(200, "{\"ok\": true}"))
            {
                // The anonymous object's properties are expected to become the query string in
                // declaration order: id=7, then name=kim.
                string response = await HttpService.GetAsync(server.Url, new { id = 7, name = "kim" });
                // Awaiting Served makes sure the server task has finished recording Method and
                // Query before they are read.
                await server.Served;

                Assert.Equal("{\"ok\": true}", response);
                Assert.Equal("GET", server.Method);
                Assert.Equal("?id=7&name=kim", server.Query);
            }
        }

        [Fact]
        public async Task PostAsync_SendsFormBody()
        {
            using (var server = new LocalServer(200, "done"))
            {
                string response = await HttpService.PostAsync(server.Url, new { id = 7, name = "kim" });
                await server.Served;

                Assert.Equal("done", response);
                Assert.Equal("POST", server.Method);
                Assert.Equal("id=7&name=kim", server.Body);
            }
        }

        [Fact]
        public async Task NotFound_ReachesCallerAsWebException()
        {
            using (var server = new LocalServer(404, ""))
            {
                // A 404 is expected to reach the caller as a WebException, not as an empty string.
                await Assert.ThrowsAsync<WebException>(() => HttpService.GetAsync(server.Url));
            }
        }
    }
}
