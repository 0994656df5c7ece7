/*
 * Fetches player state from the server with an HTTP GET to CTNet.BaseURL plus "GetPlayerState.hl"
 * and hands the outcome to a callback as an int status and a decoded response. Each failure step
 * returns its own code with a null value: request exception, missing response, non-200 reply,
 * undecodable JSON or a missing "status" field. A nonzero server status is passed through
 * unchanged. Only status 0 with a decoded GetPlayerStateResponse yields a non-null value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HLNet;
using CTNetTypes;

/**
* HTTPS wrapper for GetPlayerState command.
*/
class SBNetGetPlayerState {
	public delegate void GetPlayerStateCallback( int status, GetPlayerStateResponse value );

	/// <summary>
	/// Runs as a coroutine, and the callback is invoked exactly once before the enumerator ends on
	/// every return path.
	/// </summary>
	public static IEnumerator send( CTNetTypes.PostPlayerStateRequest postPlayerStateRequest, GetPlayerStateCallback callback ) {
		System.Text.StringBuilder sbf = new System.Text.StringBuilder();
		sbf.Append( CTNet.BaseURL );
		sbf.Append( "GetPlayerState.hl" );

		CTNet.LogJSON( "SBNetGetPlayerState : request", null );

		HLNetHTTPRequest request = CTNet.CreateGetRequest( sbf.ToString() );
		yield return request.Wait();

		if ( null != request.exception ) {
			CTNet.LogJSON( "SBNetGetPlayerState : Exception", request.exception.Message );
			callback( 0x10000001, null );
			yield break;
		}

		if ( null == request.response ) {
			callback( 0x10000002, null );
			yield break;
		}
		if ( request.response.status != 200 ) {
			// error response so report possible http response error code
			callback( 0x20000000 + request.response.status, null );
			yield break;
		}
		string responseText = HLNetCrypto.Decode( request.response );
		CTNet.LogJSON( "SBNetGetPlayerState : response", responseText );

		HLNetObjectMap serializedObject = HLNetJSONSerializer.Decode<HLNetObjectMap>( responseText );
		if ( null == serializedObject ) {
			callback( 0x10000003, null );
			yield break;
		}

		int status;
		if ( ! serializedObject.deserialize( "status", out status, false ) ) {
			callback( 0x10000004, null );
			yield break;
		}

		if ( status != 0 ) {	// everything is ok if 0
			// valid sb server error code, so return this to caller
			callback( status, null );
			yield break;
		}

		// Decode the response.
		GetPlayerStateResponse getResponse = GetPlayerStateResponse.fromObject( serializedObject );
		// The status is 0 at this point, so a failed decode still reaches the caller as a nonzero
		// status with a null value.
		if ( null == getResponse ) {
			status = 0x10000007;
		}

		// Process the reponse.
		callback( status, getResponse );
	}
}
