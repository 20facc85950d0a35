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

		// A GET of the URL.
		public WWW(string url)
		{
			string server = Environment.GetEnvironmentVariable("ROBOTICS_SERVER_URL");
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri target))
			{
				m_Error = "Cannot resolve destination host";
				m_Done = true;
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, server.TrimEnd('/') + target.PathAndQuery);
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(request))
				{
					m_Text = Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync());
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

		public string text => m_Done ? m_Text : "";
		public string error => m_Done ? m_Error : null;

		internal override bool keepWaiting => !m_Done;
	}
}
