using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;

namespace Library_For_All
{
    public class Class_Copy
    {


        /// <summary>
        /// Copied holds the copies made so far, so an object met again (a back-reference or a
        /// cycle) gets the same copy.
        /// </summary>
        public static T DeepCopy<T>(T obj, Dictionary<object, object> Copied = null)
        {
            if (obj == null || obj is string || obj.GetType().IsValueType) return obj; 
            Copied = Copied ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (Copied.TryGetValue(obj, out object Made)) return (T)Made;
            if (obj is Array Arr)
            {
                // An array is cloned, then each element is copied; At is element n's index in
                // each dimension.
                Array Arr_Copy = (Array)Arr.Clone();
                Copied[obj] = Arr_Copy;
                int[] At = new int[Arr.Rank];
                for (int n = 0; n < Arr.Length; n++)
                {
                    for (int d = Arr.Rank - 1, r = n; d >= 0; r /= Arr.GetLength(d--)) At[d] = Arr.GetLowerBound(d) + r % Arr.GetLength(d);
                    Arr_Copy.SetValue(DeepCopy(Arr.GetValue(At), Copied), At);
                }
                return (T)(object)Arr_Copy;
            }
            // A type without a parameterless constructor is made without one; the fields below
            // give it its values.
            object retval = obj.GetType().GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(obj.GetType()) : RuntimeHelpers.GetUninitializedObject(obj.GetType());
            Copied[obj] = retval;
            // Static fields belong to the type and stay as they are. Each base class adds its own
            // private fields.
            for (Type Level = obj.GetType(); Level != null; Level = Level.BaseType)
            {
                FieldInfo[] fields = Level.GetFields(BindingFlags.NonPublic | 
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                foreach (FieldInfo field in fields)
                {
                    try { field.SetValue(retval, DeepCopy(field.GetValue(obj), Copied)); }
                    catch { }
                }
            }
                return (T)retval;
        }

    }
}
