/*
 * Posts a PostMessageRequest as JSON to PostMessage.hl from a coroutine and reports the result
 * through a callback. The class derives from MonoBehaviour, but send is static and touches no
 * instance state, so any MonoBehaviour can start it with StartCoroutine. The request requires a
 * stored login token. A parsed success replaces CTNet.AuthenticationToken with the token in the
 * reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CTNetPostMessage : MonoBehaviour
{
    public delegate void PostMessageCallback(int status, object value);

    public static System.Collections.IEnumerator send(CTNetTypes.PostMessageRequest postMessageRequest, PostMessageCallback callback)
    {
        // Ends at once with FailNoLoginToken when no login has stored a token, before any request
        // is built.
        if (CTNet.AuthenticationToken == null)
        {
            callback(CTNetSystem.FailNoLoginToken, null);
            yield break;
        }

        var sb = new System.Text.StringBuilder();
        sb.Append(CTNet.BaseURL);
        sb.Append("PostMessage.hl");

        HLNetObjectMap postMessageRequestObject = postMessageRequest.toObject();
        if (postMessageRequestObject == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToSerializeRequest, null);
            yield break;
        }
        string jsonString = HLNetJSONSerializer.Encode(postMessageRequestObject);
        if (jsonString == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToSerializeRequest, null);
            yield break;
        }
        CTNet.LogJSON("CTNetPostMessage : request", jsonString);
        var request = CTNet.CreatePostRequest(sb.ToString(), jsonString, true);
        // Suspends the coroutine until the POST completes or fails.
        yield return request.Wait();

        // Ensure response is what we expect
        if (request.exception != null)
        {
            CTNet.LogJSON("CTNetPostMessage : Exception", request.exception.Message);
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
            // The HTTP status is added to ServerResponseError, so a 502 reply reports
            // ServerResponseError + 502.
            callback(CTNetSystem.ServerResponseError + request.response.status, null);
            yield break;
        }

        // The reply body is decrypted with HLNetCrypto before JSON parsing.
        string responseText = HLNetCrypto.Decode(request.response);
        CTNet.LogJSON("CTNetPostMessage : response", responseText);
        HLNetObjectMap serializedObject = HLNetJSONSerializer.Decode<HLNetObjectMap>(responseText);

        if (serializedObject == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToParseResponseJson, null);
            yield break;
        }

        int status;
        if(!serializedObject.deserialize("status", out status))
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToDeserializeStatus, null);
            yield break;
        }

        if (status == (int)CTNetTypes.CTNetErrors.success)
        {
            CTNetTypes.PostMessageResponse postMessageResponse = CTNetTypes.PostMessageResponse.fromObject(serializedObject);
            if (postMessageResponse == null)
            {
                // The server said success, but the body could not be read as a
                // PostMessageResponse, so a local parsing code replaces the status.
                status = CTNetSystem.FailedResponseParsingResult;
            }
            else
            {
                // Refreshes the stored token so later requests send the one the server last
                // issued.
                CTNet.AuthenticationToken = postMessageResponse.AuthenticationToken;
            }
            callback(status, postMessageResponse);
        }
        else
        {
            callback(status, null);
        }
    }
}
