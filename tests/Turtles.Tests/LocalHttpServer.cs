/*
 * Runs an HTTP server on a loopback port for tests that need a real endpoint. The constructor
 * picks a free port, starts an HttpListener and leaves a background task answering requests from a
 * thread-safe path-to-body map, which Serve can fill at any time. StepUntil advances engine frames
 * until a test's condition holds. Dispose stops the listener, which ends the background loop.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NUnit.Framework;
using UnityEngine;

namespace Turtles.Tests
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 and a free port. Answers GETs of the served paths with their
    /// text, anything else with 404.
    /// </summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> bodies = new ConcurrentDictionary<string, string>();

        public readonly string Url;

        public LocalHttpServer()
        {
            // Port 0 lets the system choose a free port. The probe is stopped straight away so
            // HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Listen);
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after ten seconds of real time.
        /// </summary>
        public static void StepUntil(Func<bool> condition)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                // The wait is bounded by real time, not game time, so an unanswered request fails
                // the test after ten seconds instead of looping forever.
                Assert.That(clock.Elapsed, Is.LessThan(TimeSpan.FromSeconds(10)), "No answer from the local server");
                Engine.Step();
                // The short sleep gives the listener task time to answer between frames.
                Thread.Sleep(1);
            }
        }

        public void Serve(string path, string body)
        {
            bodies[path] = body;
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync throws once the listener is stopped or closed, and returning
                    // here ends the loop without an error.
                    return;
                }
                string body;
                // Only the absolute path is matched, so a query string does not change the answer.
                // An unknown path leaves body null, which gives a 404 with an empty body.
                context.Response.StatusCode = bodies.TryGetValue(context.Request.Url.AbsolutePath, out body) ? 200 : 404;
                byte[] data = Encoding.UTF8.GetBytes(body ?? "");
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
