/*
 * Serializable holders for lists of integer indexes, one list in AutoComposeData and three lists
 * in AutoComposeData2, each created empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Security.Cryptography;
using System.IO.Compression;

[Serializable]
public class AutoComposeData
{
    public List<int> mlst_SubItemIndex = new List<int>();
}

[Serializable]
public class AutoComposeData2
{
    public List<int> mlst_SubItemIndex = new List<int>();
    public List<int> mlst_SubItemIndex2 = new List<int>();
    public List<int> mlst_SubItemIndex3 = new List<int>();
}
