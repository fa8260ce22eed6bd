/*
 * Contract for loading a file, by name or TextAsset, into a string-to-string phrases map.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IParser
{
    Dictionary<string, string> phrases { get; }

    void Load(string fileName);
    void Load(TextAsset fileName);
}
