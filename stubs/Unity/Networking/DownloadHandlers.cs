// Stand-in for UnityEngine.Networking's download handlers: the response body as bytes and text,
// and DownloadHandlerTexture, which decodes the body into a Texture2D.
using System.Text;
using StbImageSharp;
using UnityEngine;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] body;

        public byte[] data => body;
        public string text => body == null ? null : Encoding.UTF8.GetString(body);

        /// <summary>Called on the request's thread with the whole body; false when it cannot be processed.</summary>
        internal virtual bool Receive(byte[] bytes)
        {
            body = bytes;
            return true;
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        private ImageResult decoded;
        private Texture2D made;

        public DownloadHandlerTexture()
        {
        }

        public DownloadHandlerTexture(bool readable)
        {
        }

        /// <summary>The decoded image at its own size, made on first use (objects are made on the main thread).</summary>
        public Texture2D texture
        {
            get
            {
                if (made is null && decoded != null)
                {
                    made = new Texture2D(decoded.Width, decoded.Height);
                    made.SetDecoded(decoded);
                }
                return made;
            }
        }

        internal override bool Receive(byte[] bytes)
        {
            base.Receive(bytes);
            decoded = Texture2D.Decode(bytes);
            return decoded != null;
        }
    }
}
