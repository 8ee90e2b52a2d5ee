/*
 * Subclasses the platform helper without overrides, so every call gets the base defaults.
 */
using UnityEngine;

public class PlatformGameCenter : IPlatformHelper
{
}
