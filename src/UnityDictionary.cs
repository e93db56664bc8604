using System;
using System.Collections.Generic;

/// <summary>
/// Serializable dictionary base of the concrete Int*Dic table containers (Dictionary.cs). It is
/// an ordinary Dictionary, so the tables are filled and read with the usual dictionary members
/// and a data loader can fill it like any other dictionary.
/// </summary>
[Serializable]
public class UnityDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    public UnityDictionary()
    {
    }

    public UnityDictionary(IDictionary<TKey, TValue> source) : base(source)
    {
    }
}
