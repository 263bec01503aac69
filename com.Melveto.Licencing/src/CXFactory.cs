/*
 * A single shared instance turns a full type name into a Type by searching the assemblies loaded
 * in the current application domain. It also creates objects of such types through their
 * parameterless constructors. Message deserialization uses it to rebuild operations and info
 * items.
 */
using System;
using System.Reflection;

namespace com.Melveto.Licencing
{
    
    public class CXFactory
    {
        private static readonly CXFactory zInstance = new CXFactory();

        public static CXFactory Instance
        {
            get { return zInstance; }
        }

        private CXFactory()
        {
        }

        public Type CreateType(string sTypeFullName)
        {
            // Assemblies not yet loaded are not searched, and when several define the name, the
            // first one wins; an unmatched name throws CLicencingInvalidOperationException.
            foreach(Assembly Assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type Type= Assembly.GetType(sTypeFullName);
                if (Type != null)
                {
                    return Type;
                }
            }
            throw new CLicencingInvalidOperationException("XFactory : Cannot create Type=[" + sTypeFullName + "]");
        }
        public T CreateInstance<T>() where T : class, new()
        {
            return new T();
        }
        public object CreateInstance(Type t)
        {
            // The type needs a public parameterless constructor; otherwise this throws.
            return Activator.CreateInstance(t);
        }
        public object CreateInstance(string sTypeFullName)
        {
            Type t = this.CreateType(sTypeFullName);
            return this.CreateInstance(t);
        }
    }
}
