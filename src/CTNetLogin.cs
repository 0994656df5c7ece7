/*
 * Logs a player in through two requests run as a Unity coroutine. The first, a GET to First.hl,
 * sends the client version and device id and gets back a handshake number. The client transforms
 * that number with a divide, a random salt and a trailing check digit, then writes it into the
 * login request. The second request POSTs the whole login request as JSON to Login.hl. On success
 * it stores the returned authentication token and player id in CTNet, and the other request
 * classes check for that token before they send. Every return path calls the callback once, with a
 * status code and either the parsed response or null.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

internal class CTNetLogin
{
    /// <summary>
    /// Receives a server status, a local error code built from CTNetSystem constants, or an HTTP
    /// status offset by ServerResponseError; value is non-null only when the server reports success
    /// and the reply parses.
    /// </summary>
    public delegate void LoginCallback(int status, object value);

    /// <summary>
    /// Drops the last decimal digit of input, sums the remaining digits and returns that sum modulo
    /// 10. For 12345 it sums 1+2+3+4 = 10 and returns 0, and any input from -9 to 9 returns 0. A
    /// negative input gives a result from -9 to 0, because the C# remainder keeps the sign of the
    /// dividend.
    /// </summary>
    private static long calculateCheck(long input)
    {
        // Discards the digit that the caller later overwrites with this check value, so that digit
        // never feeds into its own checksum.
        input /= 10;
        long output = 0;
        int count = 0;
        while (input != 0)
        {
            long digit = input % 10;
            output += digit;
            count++;
            input /= 10;
        }

        return output % 10;
    }

    /// <summary>
    /// Must be driven as a coroutine, for example by StartCoroutine. It writes the transformed
    /// handshake into loginRequest.Hshake before serializing it, so the caller's request object is
    /// changed by the call.
    /// </summary>
    public static System.Collections.IEnumerator send(CTNetTypes.LoginRequest loginRequest, LoginCallback callback)
    {
        // Step 1
        long hshake = 0;
        {
            var sbf = new System.Text.StringBuilder();
            sbf.Append(CTNet.BaseURL);
            // Step 1 carries its data only in the query string of a GET, so no JSON body is built
            // until step 2.
            sbf.Append("First.hl?version=");
            sbf.Append(loginRequest.Version.ToString());
            sbf.Append("&deviceId=");
            sbf.Append(loginRequest.DeviceId);
            CTNet.LogJSON("CTNetLogin : request : first", sbf.ToString());
            HLNetHTTPRequest request = HLNetHTTPRequest.CreateGetRequest(sbf.ToString());
            // Suspends the coroutine until the request finishes. The checks below then run in
            // order: transport exception, missing response, non-200 status.
            yield return request.Wait();

            // Ensure response is what we expect
            if (request.exception != null)
            {
                CTNet.LogJSON("CTNetLogin : Exception", request.exception.Message);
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
                // Adds the HTTP status to the base code instead of OR-ing a flag. A 404 therefore
                // reports ServerResponseError + 404, and the caller can recover the HTTP status by
                // subtraction.
                callback(CTNetSystem.ServerResponseError + request.response.status, null);
                yield break;
            }
            CTNet.LogJSON("CTNetLogin : response : first", request.response.Text);
            // Unlike the Login.hl reply in step 2, this reply is parsed straight from the raw
            // bytes without HLNetCrypto.Decode.
            var serializedObject = HLNetJSONSerializer.Decode<HLNetObjectMap>(request.response.Bytes);

            if (serializedObject == null)
            {
                callback(CTNetSystem.NetworkError | CTNetSystem.FailedToParseResponseJson, null);
                yield break;
            }

            int status;
            if (!serializedObject.deserialize("status", out status))
            {
                callback(CTNetSystem.NetworkError | CTNetSystem.FailedToDeserializeStatus, null);
                yield break;
            }

            // Any status other than success is passed to the callback unchanged, so server error
            // codes reach the caller as sent.
            if (status == (int)CTNetTypes.CTNetErrors.success)
            {
                CTNetTypes.FirstResponse firstResponse = CTNetTypes.FirstResponse.fromObject(serializedObject);
                if (firstResponse == null)
                {
                    // The server reported success but the body could not be read as a
                    // FirstResponse, so a local parsing code replaces the status.
                    status = CTNetSystem.FailedResponseParsingResult;
                    callback(status, null);
                    yield break;
                }
                hshake = firstResponse.Hshake;
            }
            else
            {
                callback(status, null);
                yield break;
            }
            // Modify and send back hshake
            // divide by 13
            long val = hshake / 13;
            // random salt
            int salt = Random.Range(1, 4096);
            // Random.Range with int arguments excludes its upper bound, so the salt lies in
            // 1..4095 and the XOR changes only the low 12 bits of the quotient. The value sent
            // back can differ between logins even for the same server handshake.
            val ^= salt;
            // checksum get
            long chk = calculateCheck(val);
            // recalc number
            val /= 10;
            // Replaces the last decimal digit with the check digit. For example, if val is 12345,
            // calculateCheck returns (1+2+3+4) % 10 = 0, and val becomes 1234 * 10 + 0 = 12340.
            val = (val * 10) + chk;

            hshake = val;
            // The transformed value reaches the server inside the serialized loginRequest in step
            // 2, so this assignment must come before toObject is called.
            loginRequest.Hshake = hshake;
        }

        // Step 2
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(CTNet.BaseURL);
            sb.Append("Login.hl");
            
            HLNetObjectMap loginRequestObject = loginRequest.toObject();
            if (loginRequestObject == null)
            {
                callback(CTNetSystem.NetworkError | CTNetSystem.FailedToSerializeRequest, null);
                yield break;
            }
            string jsonString = HLNetJSONSerializer.Encode(loginRequestObject);
            if (jsonString == null)
            {
                callback(CTNetSystem.NetworkError | CTNetSystem.FailedToSerializeRequest, null);
                yield break;
            }
            CTNet.LogJSON("CTNetLogin : request:", jsonString);
            // Login passes false as the third argument, while the token-checked endpoints in these
            // classes pass true.
            var req = CTNet.CreatePostRequest(sb.ToString(), jsonString, false);
            // Of the requests shown here, only the login POST sets an explicit five-second
            // timeout.
            req.timeout = 5f;
            yield return req.Wait();
            // Ensure response is what we expect
            if (req.exception != null)
            {
                CTNet.LogJSON("CTNetLogin : Exception", req.exception.Message);
                callback(CTNetSystem.NetworkError | CTNetSystem.CommsError, null);
                yield break;
            }
            if (req.response == null)
            {
                callback(CTNetSystem.NetworkError | CTNetSystem.ServerNotResponding, null);
                yield break;
            }
            if (req.response.status != 200)
            {
                callback(CTNetSystem.ServerResponseError + req.response.status, null);
                yield break;
            }

            // Login.hl replies are decoded with HLNetCrypto before JSON parsing, unlike the
            // First.hl reply in step 1.
            string responseText = HLNetCrypto.Decode(req.response);
            CTNet.LogJSON("CTNetLogin : response", responseText);
            HLNetObjectMap serializedObject = HLNetJSONSerializer.Decode<HLNetObjectMap>(responseText);

            if (serializedObject == null)
            {
                callback(CTNetSystem.NetworkError | CTNetSystem.FailedToParseResponseJson, null);
                yield break;
            }

            int status;
            if (!serializedObject.deserialize("status", out status))
            {
                callback(CTNetSystem.NetworkError | CTNetSystem.FailedToDeserializeStatus, null);
                yield break;
            }
            
            if (status == (int)CTNetTypes.CTNetErrors.success)
            {
                CTNetTypes.LoginResponse loginResponse = CTNetTypes.LoginResponse.fromObject(serializedObject);
                if (loginResponse == null)
                {
                    // A success status with an unreadable body becomes a local error, and the
                    // callback gets null because loginResponse is null here.
                    status = CTNetSystem.FailedResponseParsingResult;
                }
                else
                {
                    // Storing the token here lets the other CTNet request classes pass their
                    // AuthenticationToken null check. LocalPlayerId is stored alongside it.
                    CTNet.AuthenticationToken = loginResponse.AuthenticationToken;
                    CTNet.LocalPlayerId = loginResponse.PlayerId;
                }
                callback(status, loginResponse);
            }
            else
            {
                callback(status, null);
            }
        }
    }
}
