/*
 * Finds the types in this helper's own assembly that are assignable to a given type and creates
 * one instance of each. The interface overload feeds GetInterfaceImplementers' list into the list
 * overload, which returns the results in list order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DRATEREX.Base
{
    public class DPBaseReflectionHelper
    {
        public static List<T> CreateInstance<T>(Type interfaceType)
        {
            List<Type> interfaceImplementers = GetInterfaceImplementers(interfaceType);

            return CreateInstance<T>(interfaceImplementers);
        }

        public static List<T> CreateInstance<T>(List<Type> types)
        {
            List<T> instances = new List<T>();
            for (int i = 0; i < types.Count; i++)
            {
                // Each type needs a parameterless constructor; otherwise, or if the instance does
                // not convert to T, this call throws.
                instances.Add((T)Activator.CreateInstance(types[i]));
            }
            return instances;
        }

        public static List<Type> GetInterfaceImplementers(Type interfaceType)
        {
            Assembly thisAssembly = typeof(DPBaseReflectionHelper).Assembly;

            Type[] types = thisAssembly.GetTypes();
            List<Type> interfaceImplementers = new List<Type>();
            Type type = null;

            for (int i = 0; i < types.Length; i++)
            {
                type = types[i];
                // Excludes the given type itself, which is assignable to itself; derived
                // interfaces and abstract classes still pass this test.
                if (interfaceType.IsAssignableFrom(type) && !interfaceType.Equals(type))
                {
                    interfaceImplementers.Add(type);
                }
            }

            return interfaceImplementers;
        }
    }
}
