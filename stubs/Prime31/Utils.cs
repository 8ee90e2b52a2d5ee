// Stand-in for Prime31's Utils: logObject writes an object (lists item by item, dictionaries as
// JSON) to standard output.
using System;
using System.Collections;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			if (obj is IEnumerable list && !(obj is string) && !(obj is IDictionary))
			{
				foreach (object item in list)
					logObject(item);
				return;
			}
			Console.WriteLine(obj is IDictionary ? Json.encode(obj) : (obj == null ? "null" : obj.ToString()));
		}
	}
}
