/*
 * Runs a small HTTP server for the tests on a free loopback port. The constructor claims the port,
 * starts an HttpListener on it and serves requests from a background thread until Dispose closes
 * the listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Evvinor.Plugin.Podcast.Tests
{
    // Serves one document at Url + path on 127.0.0.1 and answers 404 to anything else.
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly string Url;

        public TestServer(string path, byte[] body)
        {
            // Port 0 makes the system pick a free port; the port number is read back and released
            // so HttpListener can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // A background thread, so a server that is never disposed does not keep the test
            // process alive.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener, and that ends the
                    // thread.
                    try { context = _listener.GetContext(); } catch { return; }
                    if (context.Request.Url.AbsolutePath == "/" + path)
                    {
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // Closing sends the response, body or 404, before the loop waits for the next
                    // request.
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
