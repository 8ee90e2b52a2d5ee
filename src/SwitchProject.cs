/*
 * Build-settings asset that stores a selected Project_Type plus several string arrays of ids,
 * define symbols, versions and keys, all serialized but hidden; only the type is shown, through
 * its ExposeProperty property. IsNeedSwitchPlatform compares two types by their enum names.
 */
using UnityEngine;
using System;

[Serializable]
public class SwitchProject : ScriptableObject
{
    public enum Project_Type
    {
        android_PlayStore_Korea = 1,
        android_OneStore_Korea = 2,
        ios_AppStore_Korea = 3,

        android_YK = 11,
        ios_YK = 12,
        
        android_Sway = 21,
    }

    [HideInInspector]
    [SerializeField]
    public Project_Type projectType = 0;

    [HideInInspector]
    [SerializeField]
    public string[] appBundleIds;

    [HideInInspector]
    [SerializeField]
    public string[] defineSymbols;

    [HideInInspector]
    [SerializeField]
    public string[] versions;

    [SerializeField]
    [HideInInspector]
    public string[] pushKeys;

    [SerializeField]
    [HideInInspector]
    public string[] tapjoySdkKeys;

    [SerializeField]
    [HideInInspector]
    public string[] gpgsWebClientIds;

    [HideInInspector]
    [SerializeField]
    public string[] nhnAppIds;

    [ExposeProperty]
    public Project_Type ProjectType
    {
        get
        {
            return projectType;
        }
        set
        {
            projectType = value;
        }
    }

    public bool IsNeedSwitchPlatform(Project_Type fromType, Project_Type toType)
    {
        // Decides by substring search in member names: android_YK to ios_YK gives true,
        // android_PlayStore_Korea to android_Sway gives false, and so does any pair that includes
        // an unnamed value.
        if( (fromType.ToString().Contains("android") && toType.ToString().Contains("ios")) || (fromType.ToString().Contains("ios") && toType.ToString().Contains("android")) ) {
            return true;
        }

        return false;
    }
}
