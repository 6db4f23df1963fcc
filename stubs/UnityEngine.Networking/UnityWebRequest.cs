// Stands in for the Unity engine's UnityEngine.Networking (UnityWebRequest, UnityWebRequestTexture,
// DownloadHandler, DownloadHandlerTexture, UnityWebRequestAsyncOperation). Requests are real HTTP
// calls made with HttpClient on a background task; the coroutine that yields the operation waits
// until the call ends. When StandIn.Engine.ServerUrl is set, an address on a host ending in
// ".example" (https://X.example/path) goes to {ServerUrl}/X.example/path instead; other addresses
// are called as they are.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		volatile byte[] m_Data;

		internal void SetData(byte[] data) => m_Data = data;

		public byte[] data => m_Data;

		/// <summary>The body as UTF-8 text ("" before the request ends).</summary>
		public string text => m_Data == null ? "" : System.Text.Encoding.UTF8.GetString(m_Data);

		public void Dispose() { }
	}

	public class DownloadHandlerBuffer : DownloadHandler { }

	/// <summary>Decodes only a PNG's size (its IHDR chunk); the pixels stay blank. Data that is no
	/// PNG gives Unity's 8x8 error texture.</summary>
	public class DownloadHandlerTexture : DownloadHandler
	{
		Texture2D m_Texture;

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null && data != null) m_Texture = Decode(data);
				return m_Texture;
			}
		}

		static Texture2D Decode(byte[] d)
		{
			byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			bool png = d.Length >= 24 && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R';
			for (int i = 0; png && i < sig.Length; i++) png = d[i] == sig[i];
			if (!png) return new Texture2D(8, 8);
			int w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
			int h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
			return w > 0 && h > 0 ? new Texture2D(w, h) : new Texture2D(8, 8);
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly Task m_Task;
		internal UnityWebRequestAsyncOperation(UnityWebRequest request, Task task) { webRequest = request; m_Task = task; }

		public UnityWebRequest webRequest { get; }

		public override bool isDone => m_Task.IsCompleted;
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string m_Method;
		readonly WWWForm m_Form;
		Task m_Task;
		volatile bool m_NetworkError;
		volatile string m_Error;
		long m_ResponseCode;

		internal UnityWebRequest(string url, string method, DownloadHandler downloadHandler, WWWForm form = null)
		{
			this.url = url;
			m_Method = method;
			this.downloadHandler = downloadHandler;
			m_Form = form;
		}

		public string url { get; set; }
		public string method => m_Method;
		public DownloadHandler downloadHandler { get; set; }
		public bool chunkedTransfer { get; set; }

		public bool isDone => m_Task != null && m_Task.IsCompleted;
		public bool isNetworkError => m_NetworkError;
		public bool isHttpError => !m_NetworkError && responseCode >= 400;
		public long responseCode => System.Threading.Interlocked.Read(ref m_ResponseCode);
		public string error => m_Error;

		public static UnityWebRequest Post(string uri, WWWForm postData)
		{
			return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), postData);
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Task == null) m_Task = Task.Run(Run);
			return new UnityWebRequestAsyncOperation(this, m_Task);
		}

		/// <summary>The address actually called (see the rewrite rule at the top of this file).</summary>
		public static string Rewrite(string address)
		{
			string server = StandIn.Engine.ServerUrl;
			if (string.IsNullOrEmpty(server)) return address;
			if (!Uri.TryCreate(address, UriKind.Absolute, out Uri u)) return address;
			if (!u.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase)) return address;
			return server.TrimEnd('/') + "/" + u.Host + u.PathAndQuery;
		}

		async Task Run()
		{
			try
			{
				using (var msg = new HttpRequestMessage(new HttpMethod(m_Method), Rewrite(url)))
				{
					if (m_Form != null) msg.Content = new FormUrlEncodedContent(m_Form.fields);
					using (HttpResponseMessage resp = await client.SendAsync(msg).ConfigureAwait(false))
					{
						byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						System.Threading.Interlocked.Exchange(ref m_ResponseCode, (long)resp.StatusCode);
						downloadHandler?.SetData(body);
						if ((int)resp.StatusCode >= 400) m_Error = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_NetworkError = true;
				m_Error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
			}
		}

		public void Dispose() { downloadHandler?.Dispose(); }
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri)
		{
			return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture());
		}
	}
}
