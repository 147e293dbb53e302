// Part of the engine stand-in for Unity (UnityEngine.WWW): a real HTTP(S) request through HttpClient, running in the background;
// a coroutine that yields it resumes once isDone. A self-signed server certificate is accepted on loopback hosts only.
using System;
using System.Collections;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		private static readonly HttpClient _client = new HttpClient(new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
				errors == SslPolicyErrors.None || request.RequestUri.IsLoopback
		});

		private readonly Task _task;
		private byte[] _bytes;
		private string _error;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null)
		{
		}

		// With post data the request is a POST carrying those headers, as in Unity; without, a GET.
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			_task = Send(postData, headers);
		}

		private async Task Send(byte[] postData, Hashtable headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
					request.Content = new ByteArrayContent(postData);
				if (headers != null)
				{
					foreach (DictionaryEntry header in headers)
					{
						string name = header.Key.ToString(), value = header.Value.ToString();
						if (!request.Headers.TryAddWithoutValidation(name, value) && request.Content != null)
							request.Content.Headers.TryAddWithoutValidation(name, value);
					}
				}
				using (HttpResponseMessage response = await _client.SendAsync(request).ConfigureAwait(false))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e.GetBaseException().Message;
			}
		}

		public bool isDone
		{
			get { return _task.IsCompleted; }
		}

		// Null while loading and on success.
		public string error
		{
			get { return isDone ? _error : null; }
		}

		public byte[] bytes
		{
			get { return isDone && _bytes != null ? _bytes : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// A blank texture the size of the downloaded PNG image; 8x8 when the data is no such image.
		public Texture2D texture
		{
			get
			{
				byte[] data = bytes;
				int width = 8, height = 8;
				if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				{
					width = BigEndian(data, 16, 4);
					height = BigEndian(data, 20, 4);
				}
				return new Texture2D(width, height) { name = url };
			}
		}

		// Lets the downloaded data go, as Unity's Dispose does.
		public void Dispose()
		{
			// Only the data is dropped. A download still running goes on and sets the data again
			// when it ends, whereas Unity's Dispose aborts it.
			_bytes = null;
		}

		private static int BigEndian(byte[] data, int offset, int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++)
				value = (value << 8) | data[offset + i];
			return value;
		}
	}
}
