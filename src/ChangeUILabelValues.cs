/*
 * Asset holding a GameObject reference and a texture name; both fields are serialized but hidden
 * from the default inspector, and the ExposeProperty-marked properties read and write those same
 * fields.
 */
using UnityEngine;
using System;

[Serializable]
public class ChangeUILabelValues : ScriptableObject
{
    [HideInInspector]
    [SerializeField]
    public GameObject parentObj = null;

    [HideInInspector]
    [SerializeField]
    public string worktextureName = string.Empty;

    [ExposeProperty]
    public GameObject ParentOBj
    {
        get
        {
            return parentObj;
        }
        set
        {
            parentObj = value;
        }
    }
    [ExposeProperty]
    public string WorktextureName
    {
        get
        {
            return worktextureName;
        }
        set
        {
            worktextureName = value;
        }
    }

    void OnEnable()
    {
    }
}
