using System;
using System.Net;
using System.Text;
using System.Threading;

namespace SolraVia.Tests
{
    // A test's own small HTTP responder: answers every request with one text and counts them.
    public sealed class Responder : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public int Requests;

        public Responder(string answer)
        {
            listener.Prefixes.Add(ApiTests.Prefix);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    // Dispose closes the listener, which makes GetContext throw and ends this
                    // thread.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    // Interlocked because the test thread reads the count.
                    Interlocked.Increment(ref Requests);
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
