/*
 * Marker attribute with no members that can be applied only to properties.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Property)]
/// <summary>
/// Attribute is used to mark a property of a scriptable so that the scriptable inspector picks it up
/// </summary>
public class ExposePropertyAttribute : Attribute
{
}
