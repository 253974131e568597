using System;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Library_For_All
{
    public class Class_Copy
    {


        /// <summary>
        /// obj must not be null, and its runtime type needs a public parameterless constructor.
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            if (obj is string || obj.GetType().IsValueType) return obj; 
            object retval = Activator.CreateInstance(obj.GetType());
                FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.NonPublic | 
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                foreach (FieldInfo field in fields)
                {
                    // A field whose copy throws keeps the value the new instance's constructor
                    // gave it.
                    try { field.SetValue(retval, DeepCopy(field.GetValue(obj))); }
                    catch { }
                }
                return (T)retval;
        }

    }
}
