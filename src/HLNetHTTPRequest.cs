/*
 * One HTTP request to the game server, sent with HttpClient when a coroutine first waits on it.
 * The coroutine yields Wait() until the reply (response) or the failure (exception) is in;
 * timeout is in seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class HLNetHTTPRequest
{
    private static readonly HttpClient s_client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

    private readonly HttpMethod m_method;
    private readonly string m_url;
    private readonly string m_body;
    private readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
    private Task m_task;

    public HLNetHTTPResponse response;
    public Exception exception;
    public float timeout = 30.0f;

    private HLNetHTTPRequest(HttpMethod method, string url, string body)
    {
        m_method = method;
        m_url = url;
        m_body = body;
    }

    public static HLNetHTTPRequest CreateGetRequest(string url)
    {
        return new HLNetHTTPRequest(HttpMethod.Get, url, null);
    }

    public static HLNetHTTPRequest CreatePostRequest(string url, string json)
    {
        return new HLNetHTTPRequest(HttpMethod.Post, url, json);
    }

    public void SetHeader(string name, string value)
    {
        if (value != null)
        {
            m_headers[name] = value;
        }
    }

    public IEnumerator Wait()
    {
        if (m_task == null)
        {
            m_task = Send();
        }
        while (!m_task.IsCompleted)
        {
            yield return null;
        }
    }

    private async Task Send()
    {
        try
        {
            using (var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
            using (var message = new HttpRequestMessage(m_method, m_url))
            {
                if (m_body != null)
                {
                    message.Content = new StringContent(m_body, Encoding.UTF8, "application/json");
                }
                foreach (KeyValuePair<string, string> header in m_headers)
                {
                    message.Headers.Add(header.Key, header.Value);
                }
                using (HttpResponseMessage reply = await s_client.SendAsync(message, cancel.Token))
                {
                    byte[] body = await reply.Content.ReadAsByteArrayAsync(cancel.Token);
                    response = new HLNetHTTPResponse((int)reply.StatusCode, body);
                }
            }
        }
        catch (Exception e)
        {
            exception = e;
        }
    }
}
