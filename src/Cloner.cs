/*
 * Makes a deep copy of an object graph through reflection. Arrays and class instances are rebuilt
 * recursively, field by field. Value types and strings are returned as they are.
 */
using System;
using System.Reflection;
 
public class Cloner
{
    public static T DeepCopy<T>(T obj)
    {
        // Only the top-level object is refused when null; nested nulls are allowed.
        if ((ReferenceEquals(obj, null)))
        {
            throw new ArgumentNullException("Object cannot be null");
        }
 
        return (T)Process(obj);
    }
 
    static object Process(object obj)
    {
        if (obj == null)
            return null;
 
        Type type = obj.GetType();
 
        if (type.IsValueType || type == typeof(string))
        {
            return obj;        
        }
        else if (type.IsArray)
        {
            Type elementType = type.GetElementType();
            var array = obj as Array;
            Array copied = Array.CreateInstance(elementType, array.Length);
            for (int i = 0; i < array.Length; i++)
            {
                copied.SetValue(Process(array.GetValue(i)), i);
            }
 
            // The new array already has the source's element type and length.
            return Convert.ChangeType(copied, obj.GetType());
        }
        else if (type.IsClass)
        {
             
            // Needs a constructor without parameters, or Activator throws.
            object toret = Activator.CreateInstance(obj.GetType());
            FieldInfo[] fields = type.GetFields(BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (FieldInfo field in fields)
            {
                object fieldValue = field.GetValue(obj);
                // Null fields are skipped, so the new instance keeps whatever its constructor set
                // them to.
                if (fieldValue == null)
                    continue;
               
                field.SetValue(toret, Process(fieldValue));
            }
            return toret;
        }
        else
            throw new ArgumentException("Unknown type");
    }
}
