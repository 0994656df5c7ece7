/*
 * The client side of the game-server session: the server's base URL (a setting; the host and
 * the tests point it at the server), the session's auth token and player id, the request
 * builders, the JSON log, and Send, the common path of the commands written after the first ones.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared static session state: every command class goes through Send, which also replaces
/// AuthenticationToken whenever a reply carries a new one.
/// </summary>
public static class CTNet
{
    /// <summary>
    /// Only this reply status counts as success; Send hands any other server status to the callback
    /// unchanged.
    /// </summary>
    public const int Error_Success = 0;
    public const string AuthenticationHeader = "AuthenticationToken";

    public enum EventEnterResult
    {
        Ok,
        Failed,
    }

    /// <summary>
    /// Null until InitLogJSON runs, so RecordJSON writes nothing before then.
    /// </summary>
    private static string s_recordPath;

    public static string BaseURL { get; set; }
    public static string AuthenticationToken { get; set; }
    public static long LocalPlayerId { get; set; }
    public static bool UseClientCompression { get; set; }

    /// <summary>
    /// GET requests always carry the token header, even while the token is null.
    /// </summary>
    public static HLNetHTTPRequest CreateGetRequest(string url)
    {
        HLNetHTTPRequest request = HLNetHTTPRequest.CreateGetRequest(url);
        request.SetHeader(AuthenticationHeader, AuthenticationToken);
        return request;
    }

    public static HLNetHTTPRequest CreatePostRequest(string url, string json, bool authenticated)
    {
        HLNetHTTPRequest request = HLNetHTTPRequest.CreatePostRequest(url, json);
        if (authenticated)
        {
            request.SetHeader(AuthenticationHeader, AuthenticationToken);
        }
        return request;
    }

    /// <summary>
    /// Each call empties the record file; the directory is created first because WriteAllText fails
    /// on a missing one.
    /// </summary>
    public static void InitLogJSON()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        s_recordPath = Path.Combine(Application.persistentDataPath, "ctnet_record.txt");
        File.WriteAllText(s_recordPath, string.Empty);
    }

    public static void LogJSON(string tag, string text)
    {
        HLOutput.Log(string.Format("CTNet {0} {1}", tag, text));
    }

    /// <summary>
    /// One line per posted request: the command, a space, then the JSON.
    /// </summary>
    public static void RecordJSON(string command, string json)
    {
        if (s_recordPath != null)
        {
            File.AppendAllText(s_recordPath, command + " " + json + "\n");
        }
    }

    // Sends the command <BaseURL><command>.hl (a POST of the request, or a GET when there is none)
    // and calls back with the status and the reply that parse makes of the reply map.
    public static IEnumerator Send(string command, HLNetSerializableObject requestData, Func<HLNetObjectMap, object> parse, Action<int, object> callback)
    {
        // Without a login token nothing is sent, and the callback gets FailNoLoginToken.
        if (AuthenticationToken == null)
        {
            callback(CTNetSystem.FailNoLoginToken, null);
            yield break;
        }

        // BaseURL is joined as is: a BaseURL ending in "/" and the command "GetEvents" give
        // BaseURL + "GetEvents.hl", so the separator must already be on BaseURL.
        string url = BaseURL + command + ".hl";
        HLNetHTTPRequest request;
        // A null request makes a GET, which is logged but never written to the record file.
        if (requestData == null)
        {
            LogJSON("CTNet" + command + " : request", url);
            request = CreateGetRequest(url);
        }
        else
        {
            var requestObject = new HLNetObjectMap();
            // If serialization fails, nothing is sent and the code is NetworkError OR-ed with the
            // step.
            if (!requestData.serialize(requestObject))
            {
                callback(CTNetSystem.NetworkError | CTNetSystem.FailedToSerializeRequest, null);
                yield break;
            }
            string jsonString = HLNetJSONSerializer.Encode(requestObject);
            LogJSON("CTNet" + command + " : request", jsonString);
            RecordJSON(command, jsonString);
            request = CreatePostRequest(url, jsonString, true);
        }
        yield return request.Wait();

        // Failures are checked in order (exception, no response, non-200), and each one calls back
        // once and stops.
        if (request.exception != null)
        {
            LogJSON("CTNet" + command + " : Exception", request.exception.Message);
            callback(CTNetSystem.NetworkError | CTNetSystem.CommsError, null);
            yield break;
        }
        if (request.response == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.ServerNotResponding, null);
            yield break;
        }
        if (request.response.status != 200)
        {
            // The HTTP status is added to the base: a 404 reply gives ServerResponseError + 404.
            callback(CTNetSystem.ServerResponseError + request.response.status, null);
            yield break;
        }

        string responseText = HLNetCrypto.Decode(request.response);
        LogJSON("CTNet" + command + " : response", responseText);
        HLNetObjectMap serializedObject = HLNetJSONSerializer.Decode<HLNetObjectMap>(responseText);
        if (serializedObject == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToParseResponseJson, null);
            yield break;
        }

        int status;
        // A reply without a status field counts as a client-side failure, not a server error.
        if (!serializedObject.deserialize("status", out status))
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToDeserializeStatus, null);
            yield break;
        }
        if (status != Error_Success)
        {
            callback(status, null);
            yield break;
        }

        string token;
        // The token field is optional, and an absent or null value keeps the old token. It is
        // stored before parse runs, so it is kept even when parsing then fails.
        if (serializedObject.deserialize("AuthenticationToken", out token, true) && token != null)
        {
            AuthenticationToken = token;
        }
        object response = parse(serializedObject);
        // Every path ends in exactly one callback; here status is Error_Success unless parse
        // returned null.
        callback(response == null ? CTNetSystem.FailedResponseParsingResult : status, response);
    }
}
