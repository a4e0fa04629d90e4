// Stand-in for UnityEngine.WWWForm: text fields are sent url-encoded, and the whole form as
// multipart/form-data once it holds binary data.
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<(string name, string value)> fields = new List<(string, string)>();
        private readonly List<(string name, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value)
        {
            fields.Add((fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        internal HttpContent ToContent()
        {
            if (files.Count == 0)
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                {
                    sb.Append(sb.Length > 0 ? "&" : "").Append(Networking.UnityWebRequest.EscapeURL(f.name)).Append('=').Append(Networking.UnityWebRequest.EscapeURL(f.value));
                }
                var content = new ByteArrayContent(Encoding.UTF8.GetBytes(sb.ToString()));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                return content;
            }
            var multipart = new MultipartFormDataContent();
            foreach (var f in fields)
            {
                multipart.Add(new StringContent(f.value, Encoding.UTF8), f.name);
            }
            foreach (var f in files)
            {
                var part = new ByteArrayContent(f.data);
                part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mimeType);
                multipart.Add(part, f.name, f.fileName);
            }
            return multipart;
        }
    }
}
