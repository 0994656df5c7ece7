/*
 * Defines integer status codes as constants, split into ranges by their top hex digit so the
 * origin of a code can be told from its value alone. HLNetStatusRange gives each range's bounds,
 * HLNetInterfaceStatus numbers client-side failures upward from the interface range start, and
 * HLNetHTTPStatus adds a standard HTTP status number to the HTTP range start. Each range spans
 * 0x10000000 values, so every HTTP status number up to 599 and every interface code fits well
 * inside its range.
 */
using System;

/**
 * Status codes for the backend, which are grouped together according to their
 * origination point in the service.
 */

/**
 * Grouping of status codes displaying where they originated in the service.
 */
class HLNetStatusRange {
  /** Base status codes, not specific to this service, uses 0 - 28 bits. */
  public const int ApplicationStatusMin = 0x00000000;   //0000.0000
  /// <summary>
  /// Checking a code against a range's Min and Max tells its origin; the three ranges are adjacent
  /// and do not overlap, so 0x1FFFFFFF is an interface code and 0x20000000 is an HTTP code.
  /// </summary>
  public const int ApplicationStatusMax = 0x0FFFFFFF;   //0FFF.FFFF

  /** Codes originating in a custom interface, uses bit 29. */
  public const int InterfaceStatusMin   = 0x10000000;   //1000.0000
  public const int InterfaceStatusMax   = 0x1FFFFFFF;   //1FFF.FFFF

  /** Codes originating from an HTTP server, uses bit 30. */
  public const int HTTPStatusMin        = 0x20000000;   //2000.0000
  public const int HTTPStatusMax        = 0x2FFFFFFF;   //2FFF.FFFF
}

class HLNetInterfaceStatus {
  /// <summary>
  /// Interface codes are the range start plus a small offset, so OK here is a different value from
  /// HLNetHTTPStatus.OK and the two are never equal.
  /// </summary>
  private const int first = 0x10000000;
  public const int OK = first + 0x00000000;  //268435456 : Success
  public const int HTTPError = first + 0x00000001;  //268435457 : Error executing the request
  public const int EmptyResponse = first + 0x00000002;  //268435458 : The Server returned an empty response
  public const int JSONError = first + 0x00000003;  //268435459 : The response could not be evaluated as json
  public const int MissingStatus = first + 0x00000004;  //268435460 : Missing status property
  public const int NotImplemented = first + 0x00000005;  //268435461 : The client interface does not support this feature
  public const int SerialiseError = first + 0x00000006;  //268435462 : Could not serialise a field.
  public const int DeserialiseError = first + 0x00000007;  //268435463 : Could not deserialise a field.
  /// <summary>
  /// Offsets run consecutively from 0, so a new code taking the next offset stays unique within the
  /// range.
  /// </summary>
  public const int NotAuthorised = first + 0x00000008; //268435464 : Not authorised
}

/**
 * Custom HTTP(S) Server status codes. These are based on the same names as the
 * HTTP 1.1 status codes list:
 * https://developer.mozilla.org/en-US/docs/Web/HTTP/Status
 */
class HLNetHTTPStatus {
  /// <summary>
  /// Each code is the HTTP range start plus a class base plus an offset, so subtracting first
  /// recovers the plain HTTP status; for NotFound, 0x20000000 + 0x190 + 0x4 = 536870912 + 400 + 4 =
  /// 536871316.
  /// </summary>
  private const int first = 0x20000000;
  /// <summary>
  /// The bases 0x64, 0xC8, 0x12C, 0x190 and 0x1F4 are 100, 200, 300, 400 and 500, the starts of the
  /// HTTP status classes.
  /// </summary>
  public const int Continue = first + 0x64 + 0x0;  //536871012 : Continue
  public const int SwitchingProtocols = first + 0x64 + 0x1;  //536871013 : Switching Protocols
  public const int Processing = first + 0x64 + 0x2;  //536871014 : Processing
  public const int OK = first + 0xC8 + 0x0;  //536871112 : Success
  public const int Created = first + 0xC8 + 0x1;  //536871113 : Created
  public const int Accepted = first + 0xC8 + 0x2;  //536871114 : Accepted
  public const int NonAuthoritativeInformation = first + 0xC8 + 0x3;  //536871115 : Non-Authoritative Information
  public const int NoContent = first + 0xC8 + 0x4;  //536871116 : No Content
  public const int ResetContent = first + 0xC8 + 0x5;  //536871117 : Reset Content
  public const int PartialContent = first + 0xC8 + 0x6;  //536871118 : Partial Content
  public const int MultiStatus = first + 0xC8 + 0x7;  //536871119 : Multi-Status
  public const int MultipleChoices = first + 0x12C + 0x0;  //536871212 : Multiple Choices
  public const int MovedPermanently = first + 0x12C + 0x1;  //536871213 : Moved Permanently
  public const int Found = first + 0x12C + 0x2;  //536871214 : Found
  public const int SeeOther = first + 0x12C + 0x3;  //536871215 : See Other
  public const int NotModified = first + 0x12C + 0x4;  //536871216 : Not Modified
  public const int UseProxy = first + 0x12C + 0x5;  //536871217 : Use Proxy
  /// <summary>
  /// The offset jumps from 0x5 to 0x7, so no constant maps to 306.
  /// </summary>
  public const int TemporaryRedirect = first + 0x12C + 0x7;  //536871219 : Temporary Redirect
  public const int BadRequest = first + 0x190 + 0x0;  //536871312 : Bad Request
  public const int AuthorizationRequired = first + 0x190 + 0x1;  //536871313 : Authorization Required
  public const int PaymentRequired = first + 0x190 + 0x2;  //536871314 : Payment Required
  public const int Forbidden = first + 0x190 + 0x3;  //536871315 : Forbidden
  public const int NotFound = first + 0x190 + 0x4;  //536871316 : Not Found
  public const int MethodNotAllowed = first + 0x190 + 0x5;  //536871317 : Method Not Allowed
  public const int NotAcceptable = first + 0x190 + 0x6;  //536871318 : Not Acceptable
  public const int ProxyAuthenticationRequired = first + 0x190 + 0x7;  //536871319 : Proxy Authentication Required
  public const int RequestTimeout = first + 0x190 + 0x8; //536871320 : Request Timeout
  public const int Conflict = first + 0x190 + 0x9; //536871321 : Conflict
  public const int Gone = first + 0x190 + 0xA; //536871322 : Gone
  public const int LengthRequired = first + 0x190 + 0xB; //536871323 : Length Required
  public const int PreconditionFailed = first + 0x190 + 0xC; //536871324 : Precondition Failed
  public const int RequestEntityTooLarge = first + 0x190 + 0xD; //536871325 : Request Entity Too Large
  public const int RequestURITooLarge = first + 0x190 + 0xE; //536871326 : Request-URI Too Large
  public const int UnsupportedMediaType = first + 0x190 + 0xF; //536871327 : Unsupported Media Type
  public const int RequestedRangeNotSatisfiable = first + 0x190 + 0x10; //536871328 : Request Range Not Satisfiable
  public const int ExpectationFailed = first + 0x190 + 0x11; //536871329 : Expectation Failed
  /// <summary>
  /// Offsets skip from 0x11 to 0x16 and later past 0x19, so beyond 417 only 422, 423, 424 and 426
  /// have constants.
  /// </summary>
  public const int UnprocessableEntity = first + 0x190 + 0x16; //536871334 : Unprocessable Entity
  public const int Locked = first + 0x190 + 0x17; //536871335 : Locked
  public const int FailedDependency = first + 0x190 + 0x18; //536871336 : Failed Dependency
  public const int UpgradeRequired = first + 0x190 + 0x1A; //536871338 : Upgrade Required
  public const int InternalServerError = first + 0x1F4 + 0x0; //536871412 : Internal Server Error
  public const int MethodNotImplemented = first + 0x1F4 + 0x1; //536871413 : Method Not Implemented
  public const int BadGateway = first + 0x1F4 + 0x2; //536871414 : Bad Gateway
  public const int ServiceTemporarilyUnavailable = first + 0x1F4 + 0x3; //536871415 : Service Temporarily Unavailable
  public const int GatewayTimeout = first + 0x1F4 + 0x4; //536871416 : Gateway Timeout
  public const int HTTPVersionNotSupported = first + 0x1F4 + 0x5; //536871417 : HTTP Version Not Supported
  public const int VariantAlsoNegotiates = first + 0x1F4 + 0x6; //536871418 : Variant Also Negotiates
  public const int InsufficientStorage = first + 0x1F4 + 0x7; //536871419 : Insufficient Storage
  /// <summary>
  /// Offset 0xA gives 510; 508 and 509 have no constant here.
  /// </summary>
  public const int NotExtende = first + 0x1F4 + 0xA; //536871422 : Not Extended
}
