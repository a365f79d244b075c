// Stand-in of the Unity engine (AndroidJavaObject, AndroidJavaClass): there is no Java VM on this host. A Java class
// that a plug-in stand-in provides (a C# class of the same full name, in stubs/Plugins) answers the calls made on it;
// any other call does nothing and returns the type's default value.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly object standIn;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Type type = TypeLookup.Find(className);
            if (type != null && type.FullName == className && !(this is AndroidJavaClass))
                standIn = Activator.CreateInstance(type);
        }

        protected readonly string className;

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
            => Invoke(methodName, args) is ReturnType value ? value : default;

        public FieldType GetStatic<FieldType>(string fieldName) => default;

        public void Dispose() { }

        object Invoke(string methodName, object[] args)
        {
            MethodInfo method = standIn?.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            return method?.Invoke(standIn, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
