/*
 * Serializes a PostPlayerStateRequest to JSON, logs and records it, and POSTs it to CTNet.BaseURL
 * plus "PostPlayerState.hl". The reply is checked in the same order as the GET wrapper: exception,
 * missing response, non-200 status, JSON decode, then the "status" field. Every callback also
 * receives the original request object, so the caller can tell which request a result belongs to.
 * Unlike the GET wrapper, a nonzero server status can still arrive together with a decoded
 * response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HLNet;
using CTNetTypes;

/**
* HTTPS wrapper for PostPlayerState command.
*/
class SBNetPostPlayerState {
	public delegate void PostPlayerStateCallback( int status, PostPlayerStateResponse value, PostPlayerStateRequest originalRequest );
	
	public static IEnumerator send( PostPlayerStateRequest postPlayerStateRequest, PostPlayerStateCallback callback ) {

		System.Text.StringBuilder sbf = new System.Text.StringBuilder();
		sbf.Append( CTNet.BaseURL );
		sbf.Append( "PostPlayerState.hl" );

		// A null from toObject or from Encode yields 0x10000006, and no network request is made.
		HLNetObjectMap postStateObject = postPlayerStateRequest.toObject();
		if ( null == postStateObject ) {
			callback( 0x10000006, null, postPlayerStateRequest );
			yield break;
		}

		string jsonString = HLNetJSONSerializer.Encode( postStateObject );
		if ( null == jsonString ) {
			callback( 0x10000006, null, postPlayerStateRequest );
			yield break;
		}

		CTNet.LogJSON( "SBNetPostPlayerState : request", jsonString );
		// The request body is recorded before sending, so it is kept even if the send then fails.
		CTNet.RecordJSON( "PostPlayerState", jsonString );

		HLNetHTTPRequest request = CTNet.CreatePostRequest( sbf.ToString(), jsonString, true );
		yield return request.Wait();

		if ( null != request.exception ) {
			CTNet.LogJSON( "SBNetPostPlayerState : Exception", request.exception.Message );
			callback( 0x10000001, null, postPlayerStateRequest );
			yield break;
		}

		if ( null == request.response ) {
			callback( 0x10000002, null, postPlayerStateRequest );
			yield break;
		}
		if ( request.response.status != 200 ) {
			// error response so report possible http response error code
			callback( 0x20000000 + request.response.status, null, postPlayerStateRequest );
			yield break;
		}
		string responseText = HLNetCrypto.Decode( request.response );
		CTNet.LogJSON( "SBNetPostPlayerState : response", responseText );

		HLNetObjectMap serializedObject = HLNetJSONSerializer.Decode<HLNetObjectMap>( responseText );
		if ( null == serializedObject ) {
			callback( 0x10000003, null, postPlayerStateRequest );
			yield break;
		}

		int status;
		if ( ! serializedObject.deserialize( "status", out status, false ) ) {
			callback( 0x10000004, null, postPlayerStateRequest );
			yield break;
		}

		// The response is decoded before the status is checked, so an error reply can still carry
		// a response object to the caller.
		PostPlayerStateResponse postResponse = PostPlayerStateResponse.fromObject( serializedObject );
		if ( status == 0 ) {	// everything is ok if 0
			// Decode the response.
			if ( null == postResponse ) {
				status = 0x10000007;
			}
			// Process the reponse.
			callback( status, postResponse, postPlayerStateRequest );
		} else {
			// If decoding fails here, the server's error code is replaced by 0x10000007, and the
			// caller sees the local decode code instead.
			if ( null == postResponse ) {
				status = 0x10000007;
			}
			// valid sb server error code
			callback( status, postResponse, postPlayerStateRequest );
		}
	}
}
