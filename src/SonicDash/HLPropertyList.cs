/*
 * A list of named values saved by HLPropertyStore: the store hands it to the "OnPropertyStoreSave"
 * listeners to fill and to the "OnPropertyStoreLoad" listeners to read. Values are kept as text.
 */
using System.Collections.Generic;

public class HLPropertyList
{
    private Dictionary<string, string> m_properties;

    public HLPropertyList(Dictionary<string, string> properties)
    {
        m_properties = properties;
    }

    public Dictionary<string, string> Properties
    {
        get { return m_properties; }
    }

    public void AddProperty<T>(string name, T value)
    {
        m_properties[name] = value != null ? value.ToString() : null;
    }

    public bool PropertyValid(string name)
    {
        return m_properties.ContainsKey(name);
    }

    public string AsString(string name)
    {
        return m_properties[name];
    }

    public int AsInt(string name)
    {
        return int.Parse(m_properties[name]);
    }

    public long AsLong(string name)
    {
        return long.Parse(m_properties[name]);
    }

    public float AsFloat(string name)
    {
        return float.Parse(m_properties[name]);
    }
}
