/*
 * Sends an UpdateFriendsRequest as JSON to UpdateFriends.hl from a Unity coroutine and reports the
 * result through a callback. It requires the login token stored in CTNet. It logs the request JSON
 * and records it through CTNet.RecordJSON, then waits for the POST. The reply is decrypted, parsed
 * and checked for a status. Like CTNetPostCustomFriend, it leaves the stored authentication token
 * unchanged on success.
 */
using System.Collections.Generic;
using System.Text;

internal class CTNetUpdateFriends
{
    public delegate void UpdateFriendsCallback(int status, object value);

    public static System.Collections.IEnumerator send(CTNetTypes.UpdateFriendsRequest updateFriendsRequest, UpdateFriendsCallback callback)
    {
        // Fails fast with FailNoLoginToken before any serialization or network work.
        if (CTNet.AuthenticationToken == null)
        {
            callback(CTNetSystem.FailNoLoginToken, null);
            yield break;
        }

        var sb = new System.Text.StringBuilder();
        sb.Append(CTNet.BaseURL);
        sb.Append("UpdateFriends.hl");

        HLNetObjectMap updateFriendsRequestObject = updateFriendsRequest.toObject();
        if (updateFriendsRequestObject == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToSerializeRequest, null);
            yield break;
        }
        string jsonString = HLNetJSONSerializer.Encode(updateFriendsRequestObject);
        if (jsonString == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToSerializeRequest, null);
            yield break;
        }
        CTNet.LogJSON("CTNetUpdateFriends : request", jsonString);
        // Records the request JSON under the name UpdateFriends, as CTNetPostCustomFriend does for
        // its own requests.
        CTNet.RecordJSON("UpdateFriends", jsonString);
        var request = CTNet.CreatePostRequest(sb.ToString(), jsonString, true);
        yield return request.Wait();

        // Ensure response is what we expect
        if (request.exception != null)
        {
            CTNet.LogJSON("CTNetUpdateFriends : Exception", request.exception.Message);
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
            // The HTTP status is added to ServerResponseError, so a 404 reply reports
            // ServerResponseError + 404.
            callback(CTNetSystem.ServerResponseError + request.response.status, null);
            yield break;
        }

        string responseText = HLNetCrypto.Decode(request.response);
        CTNet.LogJSON("CTNetUpdateFriends : response", responseText);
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
            CTNetTypes.UpdateFriendsResponse updateFriendsResponse = CTNetTypes.UpdateFriendsResponse.fromObject(serializedObject);
            if (updateFriendsResponse == null)
            {
                // A success status whose body fails to parse reports FailedResponseParsingResult,
                // with a null value.
                status = CTNetSystem.FailedResponseParsingResult;
            }
            callback(status, updateFriendsResponse);
        }
        else
        {
            // Non-success server statuses are forwarded unchanged, with no value.
            callback(status, null);
        }
    }
}
