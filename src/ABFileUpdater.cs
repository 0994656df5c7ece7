/*
 * Downloads the A/B test file the server names at login, decrypts and parses it, and keeps the
 * settings of the player's cohort. A cohort whose file is already loaded is not fetched again.
 */
using System.Collections;
using ABTesting;

public static class ABFileUpdater
{
    private static string s_cohort;

    public static ABObject[] Objects { get; private set; }

    public static IEnumerator RequestFileFromServer(string url, string cohort)
    {
        if (string.IsNullOrEmpty(url) || (Objects != null && cohort == s_cohort))
        {
            yield break;
        }
        HLNetHTTPRequest request = HLNetHTTPRequest.CreateGetRequest(url);
        yield return request.Wait();
        if (request.exception != null || request.response == null || request.response.status != 200)
        {
            HLOutput.LogWarning("ABFileUpdater: the A/B test file could not be fetched from " + url);
            yield break;
        }
        ABObject[] objects = ABFileParser.ParseABTestFile(request.response.Bytes);
        if (objects != null)
        {
            Objects = objects;
            s_cohort = cohort;
            HLOutput.Log("ABFileUpdater: " + objects.Length + " A/B settings for cohort " + cohort);
        }
    }
}
