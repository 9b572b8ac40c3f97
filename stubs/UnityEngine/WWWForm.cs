// Stand-in for the engine's WWWForm: fields and files sent by WWW as a multipart POST.
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<HttpContent> parts = new List<HttpContent>();
		readonly List<string[]> names = new List<string[]>();

		public void AddField(string fieldName, string value)
		{
			parts.Add(new StringContent(value));
			names.Add(new[] { fieldName, null });
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			var part = new ByteArrayContent(contents);
			part.Headers.ContentType = new MediaTypeHeaderValue(mimeType ?? "application/octet-stream");
			parts.Add(part);
			names.Add(new[] { fieldName, fileName });
		}

		internal HttpContent Content()
		{
			// The form is always sent as multipart here, while Unity sends url-encoded form data
			// when no binary data was added.
			var content = new MultipartFormDataContent();
			for (int i = 0; i < parts.Count; i++)
				if (names[i][1] == null) content.Add(parts[i], names[i][0]); else content.Add(parts[i], names[i][0], names[i][1]);
			return content;
		}
	}
}
