/*
 * Plain holders for one help topic's title key and its ordered category entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpData
{
    public string title;
    public List< HelpCategoryData > categoryDatas = new List<HelpCategoryData>();
}

public class HelpCategoryData
{
    public string name;
    public string prefab;
}
