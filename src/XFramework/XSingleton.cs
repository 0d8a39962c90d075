/*
 * Lazy generic singleton. The first read of Instance finds a non-public parameterless constructor
 * of T by reflection, invokes it and caches the result. It throws if no such constructor exists.
 * Create is an empty virtual hook that Instance never calls.
 */
using System;
using System.Reflection;

namespace XFramework
{
    public abstract class XSingleton<T> where T : XSingleton<T>
    {
        protected static T instance;

        /// <summary>
        /// Static fields of a generic class are separate per T, so each singleton type has its own
        /// isActive.
        /// </summary>
        public static bool isActive = false;

        protected XSingleton()
        {
        }

        public virtual void Create()
        {
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    isActive = true;
                    // Only non-public instance constructors are searched, so a T with just a
                    // public constructor throws here.
                    ConstructorInfo[] ctors = typeof(T).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic);
                    ConstructorInfo ctor = Array.Find(ctors, c => c.GetParameters().Length == 0);
                    if (ctor == null)
                    {
                        throw new Exception("Non-public ctor() not found!");
                    }
                    instance = ctor.Invoke(null) as T;
                }
                return instance;
            }
        }
    }
}
