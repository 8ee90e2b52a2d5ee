/*
 * Adds a platform helper with no overrides, relying entirely on base defaults.
 */
using UnityEngine;

public class PlatformYK : IPlatformHelper
{
}
