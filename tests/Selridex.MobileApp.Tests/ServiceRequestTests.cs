/*
 * Calls the app's service request helper directly against a local HTTP listener with a fixed
 * reply. It checks how the helper reports a reply without a status and a server that cannot be
 * reached. The helper takes its address from SELRIDEX_SERVICE_URL. Tests here and in other files
 * set that process-wide variable, which is why the assembly attribute turns off parallel runs.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selridex.MobileApp.Tests;

public class ServiceRequestTests
{
    static int freePort()
    {
        // Port 0 lets the system choose a free port; stopping the listener frees it for the test
        // to bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Answers every request with the given body, as the service would.
    static async Task<ServiceResponseInfo> requestAgainst(string replyBody, int port)
    {
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // Answers each request in turn with the same body until the listener is closed by its
        // using at method end.
        var serving = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var bytes = Encoding.UTF8.GetBytes(replyBody);
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        });
        // The doubled braces leave literal {0} and {1} in the address for the helper to fill.
        Environment.SetEnvironmentVariable("SELRIDEX_SERVICE_URL", $"http://127.0.0.1:{port}/?name={{0}}&secret={{1}}");
        return await ServiceHelpers.serviceRequestApiAsync(new UserInfo("a@b.ge", "hash"), "getcustomer", "{\"identifier\":\"X1\"}", true);
    }

    [Fact]
    public async Task AReplyWithoutStatusOrNoServerComesBackAsAnError()
    {
        var response = await requestAgainst("{\"customerInfo\":{}}", freePort());
        // A reply with no status field comes back as internalError with no response JSON.
        Assert.Equal(ResultCode.internalError, response.status.responseStatus);
        Assert.Null(response.responseJson);

        Environment.SetEnvironmentVariable("SELRIDEX_SERVICE_URL", $"http://127.0.0.1:{freePort()}/?name={{0}}&secret={{1}}");
        // Nothing listens on this new port, so the failure is reported as noConnection rather than
        // internalError.
        response = await ServiceHelpers.serviceRequestApiAsync(new UserInfo("a@b.ge", "hash"), "getcustomer", "{}", false);
        Assert.Equal(ResultCode.noConnection, response.status.responseStatus);
    }
}
