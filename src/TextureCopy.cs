/*
 * Asset storing two names, hidden from the default inspector. SheetName reads and writes the field
 * textureName, so serialized data and any code using the field carry the name under that field
 * name.
 */
using UnityEngine;
using System;

[Serializable]
public class TextureCopy : ScriptableObject
{
    [HideInInspector]
    [SerializeField]
    public string textureName = string.Empty;

    [HideInInspector]
    [SerializeField]
    public string worktextureName = string.Empty;

    [ExposeProperty]
    public string SheetName
    {
        get
        {
            return textureName;
        }
        set
        {
            textureName = value;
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
