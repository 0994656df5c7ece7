/*
 * The text half of ABFileParser: a decrypted A/B test file holds one "name=value" setting a line.
 */
using System.Collections.Generic;
using ABTesting;

public static partial class ABFileParser
{
    public static ABObject[] ParseUnencryptedABTestFile(string text)
    {
        var objects = new List<ABObject>();
        foreach (string line in text.TrimEnd('\0').Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split > 0)
            {
                objects.Add(new ABObject(line.Substring(0, split).Trim(), line.Substring(split + 1).Trim()));
            }
        }
        return objects.ToArray();
    }
}
