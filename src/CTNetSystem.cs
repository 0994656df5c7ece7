/*
 * The client-side failure codes of the game-server commands. NetworkError marks a code as the
 * client's own (the interface range of HLNetStatus) and is OR-ed with the step that failed, so
 * the combined values equal the HLNetInterfaceStatus codes; ServerResponseError plus the HTTP
 * status gives the HLNetHTTPStatus code.
 */
public static class CTNetSystem
{
    public const int NetworkError = HLNetStatusRange.InterfaceStatusMin;
    public const int CommsError = HLNetInterfaceStatus.HTTPError - NetworkError;
    public const int ServerNotResponding = HLNetInterfaceStatus.EmptyResponse - NetworkError;
    public const int FailedToParseResponseJson = HLNetInterfaceStatus.JSONError - NetworkError;
    public const int FailedToDeserializeStatus = HLNetInterfaceStatus.MissingStatus - NetworkError;
    public const int FailedToSerializeRequest = HLNetInterfaceStatus.SerialiseError - NetworkError;
    public const int FailedResponseParsingResult = HLNetInterfaceStatus.DeserialiseError;
    public const int FailNoLoginToken = HLNetInterfaceStatus.NotAuthorised;
    public const int ServerResponseError = HLNetStatusRange.HTTPStatusMin;
}
