// Stand-in for the UniWeb kit's HTTP.Request: hands the request on to System.Net.Http, the URL's scheme,
// host and port replaced by the setting ROBOTICS_SERVER_URL as the engine's WWW does; with it unset the
// request fails as offline (exception set). Send hands the request to a thread of its own, so it is
// done on a later frame, as over a network.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Request
	{
		static HttpClient s_client = NewClient();

		readonly HttpMethod m_method;
		readonly string m_uri;
		readonly WWWForm m_form;

		volatile bool m_done;
		float m_sentAt;
		public Exception exception;
		public Response response;

		public Request(string uri, WWWForm form) : this("POST", uri, form)
		{
		}

		public Request(string method, string uri, WWWForm form)
		{
			m_method = new HttpMethod(method);
			m_uri = uri;
			m_form = form;
		}

		static HttpClient NewClient()
		{
			return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromSeconds(30) };
		}

		public void Send()
		{
			m_sentAt = Time.realtimeSinceStartup;
			Task.Run(Exchange);
		}

		// Done once the answer is in, at the earliest on the frame after the one that sent it.
		public bool isDone
		{
			get { return m_done && Time.realtimeSinceStartup > m_sentAt; }
		}

		void Exchange()
		{
			try
			{
				string server = Environment.GetEnvironmentVariable("ROBOTICS_SERVER_URL");
				if (string.IsNullOrEmpty(server))
				{
					throw new HttpRequestException("Offline: no server (ROBOTICS_SERVER_URL is not set)");
				}
				using (HttpRequestMessage message = new HttpRequestMessage(m_method, server.TrimEnd('/') + new Uri(m_uri).PathAndQuery))
				{
					if (m_form != null)
					{
						message.Content = new ByteArrayContent(m_form.data);
						message.Content.Headers.TryAddWithoutValidation("Content-Type", m_form.headers["Content-Type"]);
					}
					using (HttpResponseMessage reply = s_client.Send(message))
					{
						byte[] body = reply.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						response = new Response(Encoding.UTF8.GetString(body));
					}
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			m_done = true;
		}

		// The reply is read whole on the request's thread, so there is nothing left open.
		public void Close()
		{
		}

		// Ends the session: the cookies the server set are dropped.
		public static void CloseSession()
		{
			s_client.Dispose();
			s_client = NewClient();
		}
	}

	public class Response
	{
		public readonly string Text;

		public Response(string text)
		{
			Text = text;
		}
	}
}
