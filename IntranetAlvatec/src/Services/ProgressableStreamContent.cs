using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// Sends another content in blocks of bufferSize bytes, reporting (sent, total) after each.
    /// </summary>
    public class ProgressableStreamContent : HttpContent
    {
        readonly HttpContent content;
        readonly int bufferSize;
        readonly Action<long, long> progress;

        public ProgressableStreamContent(HttpContent content, int bufferSize, Action<long, long> progress)
        {
            this.content = content;
            this.bufferSize = bufferSize;
            this.progress = progress;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            TryComputeLength(out long total);
            var buffer = new byte[bufferSize];
            long sent = 0;
            using (var input = await content.ReadAsStreamAsync())
            {
                int read;
                while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    await stream.WriteAsync(buffer, 0, read);
                    sent += read;
                    progress?.Invoke(sent, total);
                }
            }
        }

        /// <summary>
        /// Asked for before the request's headers are written, so the inner content's headers,
        /// including any set after this wrapper was made, go with it.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            length = content.Headers.ContentLength ?? -1;
            foreach (var header in content.Headers.Where(h => h.Key != "Content-Length" && !Headers.Contains(h.Key)).ToList())
                Headers.TryAddWithoutValidation(header.Key, header.Value);
            return length >= 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                content.Dispose();
            base.Dispose(disposing);
        }
    }
}
