// Stands in for the company's mobile-app web service (which can't be had here): a small HTTP/1.1
// server on 127.0.0.1 only. `dotnet run --project stubs/Server -- --port 5080 [--data PATH]`, or
// in-process: `using var server = StubServer.Start();` then point the app at server.ServiceUrl.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace Selridex.Server;

public sealed class StubServer : IDisposable
{
    /// <summary>The app's StaticData.requestSecret, unless SELRIDEX_REQUEST_SECRET says otherwise.</summary>
    public const string DefaultRequestSecret = "<REQUEST_SECRET>";

    readonly TcpListener listener;
    readonly Service service;
    readonly CancellationTokenSource stop = new();
    readonly ConcurrentDictionary<TcpClient, byte> clients = new();

    public int Port { get; }
    /// <summary>http://127.0.0.1:PORT/</summary>
    public string BaseUrl => $"http://127.0.0.1:{Port}/";
    /// <summary>The app's service URL format ({0} method, {1} hash), as SELRIDEX_SERVICE_URL takes it.</summary>
    public string ServiceUrl => BaseUrl + "?module=mobileAppService&name={0}&secret={1}";
    /// <summary>The live state; lock it while reading it as requests run.</summary>
    public State State => service.State;
    internal bool Trace { set => service.Trace = value; }

    StubServer(int port, State state)
    {
        string secret = Environment.GetEnvironmentVariable("SELRIDEX_REQUEST_SECRET") is { Length: > 0 } s ? s : DefaultRequestSecret;
        service = new Service(state, secret);
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        _ = AcceptLoop();
    }

    /// <summary>Starts on 127.0.0.1:port (0: a free port) with the seed from dataPath (null: the built-in data.json).</summary>
    public static StubServer Start(int port = 0, string? dataPath = null) => new(port, LoadState(dataPath));

    public static State LoadState(string? dataPath = null)
    {
        using Stream stream = dataPath != null ? File.OpenRead(dataPath)
            : typeof(StubServer).Assembly.GetManifestResourceStream("Selridex.Server.data.json")!;
        var state = JsonSerializer.Deserialize<State>(stream, new JsonSerializerOptions(Service.Json) { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true })
            ?? throw new InvalidDataException("empty seed data");
        foreach (var c in state.customers)
            foreach (var a in c.addresses) a.user_id = c.id.ToString(CultureInfo.InvariantCulture);
        return state;
    }

    public void Stop()
    {
        if (stop.IsCancellationRequested) return;
        stop.Cancel();
        listener.Stop();
        foreach (var client in clients.Keys) client.Dispose();
    }

    public void Dispose() => Stop();

    async Task AcceptLoop()
    {
        while (!stop.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(stop.Token); }
            catch (Exception) { return; }
            clients[client] = 0;
            _ = Task.Run(async () =>
            {
                try { await Serve(client); }
                catch (Exception) { /* the client went away */ }
                finally { clients.TryRemove(client, out _); client.Dispose(); }
            });
        }
    }

    /// <summary>Serves the requests of one connection (keep-alive) until the client closes it.</summary>
    async Task Serve(TcpClient client)
    {
        var stream = client.GetStream();
        var reader = new HttpReader(stream, stop.Token);
        while (await reader.ReadLine() is { } requestLine)
        {
            if (requestLine.Length == 0) continue;
            var parts = requestLine.Split(' ');
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            while (await reader.ReadLine() is { Length: > 0 } line)
            {
                int colon = line.IndexOf(':');
                if (colon > 0) headers[line[..colon].Trim()] = line[(colon + 1)..].Trim();
            }
            byte[] body = [];
            if (headers.TryGetValue("Content-Length", out var cl) && int.TryParse(cl, out int length) && length > 0)
                body = await reader.ReadBytes(length);

            var query = Query(parts.Length > 1 ? parts[1] : "/");
            string reply;
            if (query.GetValueOrDefault("module") != "mobileAppService")
                reply = "{\"status\":{\"responseStatus\":3,\"error\":\"module must be mobileAppService\"}}";
            else
                reply = service.Handle(query.GetValueOrDefault("name"), query.GetValueOrDefault("secret"),
                    headers.GetValueOrDefault("authHeader"), headers.GetValueOrDefault("sessionKey"), Encoding.UTF8.GetString(body));

            bool close = headers.GetValueOrDefault("Connection", "").Equals("close", StringComparison.OrdinalIgnoreCase);
            byte[] payload = Encoding.UTF8.GetBytes(reply);
            string head = $"HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {payload.Length}\r\nConnection: {(close ? "close" : "keep-alive")}\r\n\r\n";
            await stream.WriteAsync(Encoding.ASCII.GetBytes(head), stop.Token);
            await stream.WriteAsync(payload, stop.Token);
            if (close) return;
        }
    }

    static Dictionary<string, string> Query(string target)
    {
        var result = new Dictionary<string, string>();
        int q = target.IndexOf('?');
        if (q < 0) return result;
        foreach (var pair in target[(q + 1)..].Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq < 0 ? pair : pair[..eq]);
            result[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair[(eq + 1)..].Replace('+', ' '));
        }
        return result;
    }

    /// <summary>Buffered reading of request lines and bodies from a connection.</summary>
    sealed class HttpReader(NetworkStream stream, CancellationToken token)
    {
        byte[] buffer = new byte[16384];
        int start, end;

        async Task<bool> Fill()
        {
            if (start > 0) { Array.Copy(buffer, start, buffer, 0, end - start); end -= start; start = 0; }
            if (end == buffer.Length)
            {
                if (buffer.Length >= 1 << 24) throw new InvalidDataException("request too large");
                Array.Resize(ref buffer, buffer.Length * 2);
            }
            int n = await stream.ReadAsync(buffer.AsMemory(end), token);
            end += n;
            return n > 0;
        }

        public async Task<string?> ReadLine()
        {
            while (true)
            {
                int nl = Array.IndexOf(buffer, (byte)'\n', start, end - start);
                if (nl >= 0)
                {
                    string line = Encoding.UTF8.GetString(buffer, start, nl - start).TrimEnd('\r');
                    start = nl + 1;
                    return line;
                }
                if (!await Fill()) return null;
            }
        }

        public async Task<byte[]> ReadBytes(int count)
        {
            while (end - start < count)
                if (!await Fill()) throw new EndOfStreamException();
            byte[] result = buffer[start..(start + count)];
            start += count;
            return result;
        }
    }
}

static class Program
{
    static int Main(string[] args)
    {
        int port = 5080;
        string? data = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else { Console.Error.WriteLine("usage: Selridex.Server [--port N] [--data PATH]"); return 2; }
        }
        using var server = StubServer.Start(port, data);
        server.Trace = true;
        Console.WriteLine($"[server] mobile-app service stand-in on {server.BaseUrl} (data: {data ?? "built-in data.json"})");
        Console.WriteLine($"[server] SELRIDEX_SERVICE_URL='{server.ServiceUrl}'");
        using var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => done.Set();
        done.Wait();
        return 0;
    }
}
