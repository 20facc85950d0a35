// Stand-in for the engine's WWW and WWWForm over System.Net.Http. The scheme, host and port of every URL are
// replaced by the setting ROBOTICS_SERVER_URL (the stand-in servers); with it unset a request fails at once,
// as on a phone with no network.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly StringBuilder m_Fields = new StringBuilder();

		public WWWForm()
		{
			headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		}

		public void AddField(string fieldName, string value)
		{
			if (m_Fields.Length > 0)
				m_Fields.Append('&');
			m_Fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
		}

		public Dictionary<string, string> headers { get; }

		public byte[] data => Encoding.UTF8.GetBytes(m_Fields.ToString());
	}

	public class WWW : YieldInstruction
	{
		static readonly HttpClient s_Client = new HttpClient();

		volatile bool m_Done;
		string m_Text = "";
		string m_Error;
		byte[] m_Bytes = new byte[0];

		public WWW(string url) : this(url, null)
		{
		}

		// POST with the form's fields when a form is given, else GET.
		public WWW(string url, WWWForm form)
		{
			string server = Environment.GetEnvironmentVariable("ROBOTICS_SERVER_URL");
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri target))
			{
				m_Error = "Cannot resolve destination host";
				m_Done = true;
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post,
				server.TrimEnd('/') + target.PathAndQuery);
			if (form != null)
			{
				request.Content = new ByteArrayContent(form.data);
				foreach (KeyValuePair<string, string> h in form.headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(request))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync();
					m_Text = Encoding.UTF8.GetString(m_Bytes);
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			m_Done = true;
		}

		internal bool isDone => m_Done;
		internal byte[] bytes => m_Bytes;

		public string text => m_Done ? m_Text : "";
		public string error => m_Done ? m_Error : null;

		internal override bool keepWaiting => !m_Done;
	}
}
