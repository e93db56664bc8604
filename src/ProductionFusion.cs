using System;
using System.Collections.Generic;

/// <summary>
/// Client state of the fusion room: the extracted attribute points, one entry per attribute.
/// </summary>
public class ProductionFusion
{
    public List<int> mlst_AttributePoint = new List<int>();
}
