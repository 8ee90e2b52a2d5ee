/*
 * Uses reflection to set every public and non-public instance field of the given object to null.
 */
using System.Reflection;

public static class DestroyLink
{
	public static void Play(object obj){
		FieldInfo[] fis = obj.GetType ().GetFields (BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

		foreach (FieldInfo fi in fis) {
			fi.SetValue (obj, null);
		}
	}
}
