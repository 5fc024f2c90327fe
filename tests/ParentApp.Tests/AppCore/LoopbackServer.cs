/*
 * The constructor picks a port, starts the HttpListener and leaves ServeAsync running on the
 * thread pool. ServeAsync handles requests one at a time, since each is read and answered before
 * the next is awaited. A route maps "METHOD path" to a function that receives the request body and
 * returns a status and a body. Calling Answer again for the same route replaces the earlier
 * answer. Dispose closes the listener, and that ends the loop.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ParentApp.Tests.AppCore;

/// <summary>
/// A server on a free loopback port answering the routes a test gives it (by method and path,
/// without the query), and keeping each request's method, path and body. Unknown routes get 404.
/// </summary>
public sealed class LoopbackServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly Dictionary<string, Func<string, (int Status, string Body)>> _routes = new();

    public LoopbackServer()
    {
        // Port 0 lets the system choose a free port. The probe is stopped right after reading the
        // port so that HttpListener can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        Address = $"http://127.0.0.1:{port}";
        _listener.Prefixes.Add(Address + "/");
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    public string Address { get; }

    public List<(string Method, string Path, string Body)> Requests { get; } = new();

    /// <summary>
    /// The function form lets a test build the answer from the request body or choose a non-200
    /// status.
    /// </summary>
    public void Answer(string method, string path, Func<string, (int, string)> answer) => _routes[$"{method} {path}"] = answer;

    public void Answer(string method, string path, string json) => Answer(method, path, _ => (200, json));

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                // Closing the listener makes this await throw, so the catch is how ServeAsync
                // finishes after Dispose.
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }

            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                body = await reader.ReadToEndAsync();
            }

            var key = $"{context.Request.HttpMethod} {context.Request.Url!.AbsolutePath}";
            // The request is recorded before the route is looked up, so unknown routes that get
            // 404 still show up in Requests.
            lock (Requests)
            {
                Requests.Add((context.Request.HttpMethod, context.Request.Url.AbsolutePath, body));
            }

            var (status, response) = _routes.TryGetValue(key, out var answer) ? answer(body) : (404, "");
            context.Response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(response);
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
