/*
 * Redeems a promo code by sending it in the query string of a GET to RedeemPromoCode.hl from a
 * Unity coroutine. It needs the login token stored in CTNet. The reply is decrypted, parsed and
 * its status read. A parsed success replaces CTNet.AuthenticationToken with the token in the reply
 * before the callback gets the response.
 */
using System.Collections.Generic;
using System.Text;

internal class CTNetRedeemPromoCode
{
    public delegate void RedeemPromoCodeCallback(int status, object value);

    public static System.Collections.IEnumerator send(string promoCode, RedeemPromoCodeCallback callback)
    {
        // Ends at once with FailNoLoginToken when no login has stored a token.
        if (CTNet.AuthenticationToken == null)
        {
            callback(CTNetSystem.FailNoLoginToken, null);
            yield break;
        }

        // checksum is fixed at 1, so the guid parameter is always the text "1".
        int checksum = 1;
        var sb = new System.Text.StringBuilder();
        sb.Append(CTNet.BaseURL);
        sb.Append("RedeemPromoCode.hl?guid=");
        sb.Append(checksum.ToString());
        sb.Append("&code=");
        sb.Append(promoCode);

        CTNet.LogJSON("CTNetRedeemPromoCode : request", sb.ToString());
        // Uses CTNet.CreateGetRequest, while the first login request builds its GET through
        // HLNetHTTPRequest directly.
        var request = CTNet.CreateGetRequest(sb.ToString());

        yield return request.Wait();
        // Ensure response is what we expect
        if (request.exception != null)
        {
            CTNet.LogJSON("CTNetRedeemPromoCode : Exception", request.exception.Message);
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
            callback(CTNetSystem.ServerResponseError + request.response.status, null);
            yield break;
        }

        // Unlike the First.hl reply in CTNetLogin, this GET reply is decrypted with HLNetCrypto
        // before parsing.
        string responseText = HLNetCrypto.Decode(request.response);
        CTNet.LogJSON("CTNetRedeemPromoCode : response", responseText);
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
            CTNetTypes.RedeemPromocodeResponse codeResponse = CTNetTypes.RedeemPromocodeResponse.fromObject(serializedObject);
            if (codeResponse == null)
            {
                // A success status with an unreadable body becomes FailedResponseParsingResult,
                // with a null value.
                status = CTNetSystem.FailedResponseParsingResult;
            }
            else
            {
                // Keeps CTNet on the newest token from the server.
                CTNet.AuthenticationToken = codeResponse.AuthenticationToken;
            }
            callback(status, codeResponse);
        }
        else
        {
            callback(status, null);
        }
    }
}
