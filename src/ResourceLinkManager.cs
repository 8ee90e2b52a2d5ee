/*
 * Serializable ScriptableObject type with no fields or behavior of its own.
 */
using UnityEngine;
using System;

[Serializable]
public class ResourceLinkManager : ScriptableObject
{
}
