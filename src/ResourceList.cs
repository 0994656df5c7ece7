/*
 * A ScriptableObject asset that stores a serialized list of strings and can check whether a given
 * string is in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//! Scriptable object that can store a list of strings.
public class ResourceList : ScriptableObject
{

    [SerializeField]
    private List<string> m_items = new List<string>();

    /// <summary>
    /// Scans the entries in order and uses an exact, case-sensitive string.Equals, returning on the
    /// first match; an empty list returns false.
    /// </summary>
    public bool Exists(string filename)
    {
        for (int i = 0; i < m_items.Count; ++i)
        {
            if (m_items[i].Equals(filename))
                return true;
        }
        return false;
    }
    public List<string> Items { get { return m_items; } }
}
