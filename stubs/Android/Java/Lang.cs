// Stand-in for java.lang and java.lang.reflect (Mono.Android): boxed ints, exceptions, and the
// reflection the app uses to read per-slot SIM details (a Java method name maps to the bound member).
using System;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    public class Integer : Object
    {
        readonly int _value;
        public Integer(int value) { _value = value; }
        public int IntValue() => _value;
        public static Class Type => Class.Of(typeof(int));
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NoSuchMethodException : Exception
    {
        public NoSuchMethodException(string message) : base(message) { }
    }

    public class ClassNotFoundException : Exception
    {
        public ClassNotFoundException(string message) : base(message) { }
    }

    /// <summary>A Java class: its Java name is the bound type's namespace in lower case plus its name.</summary>
    public class Class : Object
    {
        internal readonly System.Type Type;
        Class(System.Type type) { Type = type; }
        internal static Class Of(System.Type type) => new Class(type);

        public string Name => Type == typeof(int) ? "int" : Type.Namespace.ToLowerInvariant() + "." + Type.Name;

        public static Class ForName(string name)
        {
            var type = typeof(Class).Assembly.GetTypes().FirstOrDefault(t => t.Namespace != null && t.Namespace.ToLowerInvariant() + "." + t.Name == name);
            if (type == null) throw new ClassNotFoundException(name);
            return new Class(type);
        }

        /// <summary>
        /// Only public instance methods are listed, while Java's getMethods also lists public
        /// static ones.
        /// </summary>
        public Reflect.Method[] GetMethods() =>
            Type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Select(m => new Reflect.Method(m)).ToArray();

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            // A Java name is matched only by upper-casing its first letter, so a member whose .NET
            // spelling differs in any other way is not found.
            var csName = char.ToUpperInvariant(name[0]) + name.Substring(1);
            var found = Type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == csName &&
                m.GetParameters().Select(p => p.ParameterType).SequenceEqual((parameterTypes ?? new Class[0]).Select(c => c.Type)));
            if (found == null) throw new NoSuchMethodException(name);
            return new Reflect.Method(found);
        }
    }
}

namespace Java.Lang.Reflect
{
    public class Method : Java.Lang.Object
    {
        readonly MethodInfo _method;
        internal Method(MethodInfo method) { _method = method; }
        public string Name => char.ToLowerInvariant(_method.Name[0]) + _method.Name.Substring(1);

        /// <summary>
        /// An exception thrown by the target surfaces as .NET's TargetInvocationException, not
        /// Java's InvocationTargetException.
        /// </summary>
        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args) =>
            Box(_method.Invoke(obj, (args ?? new Java.Lang.Object[0]).Select(Unbox).ToArray()));
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
        public IOException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class EOFException : IOException
    {
        public EOFException(string message) : base(message) { }
    }
}

namespace Java.Net
{
    public class UnknownHostException : Java.IO.IOException
    {
        public UnknownHostException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class SocketException : Java.IO.IOException
    {
        public SocketException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class ConnectException : SocketException
    {
        public ConnectException(string message, System.Exception inner) : base(message, inner) { }
    }
}

namespace Javax.Net.Ssl
{
    public class SSLException : Java.IO.IOException
    {
        public SSLException(string message, System.Exception inner) : base(message, inner) { }
    }
}

namespace Java.Util.Jar
{
    /// <summary>java.util.jar.Attributes: imported with `using static`, nothing of it is called.</summary>
    public class Attributes : Java.Lang.Object { }
}

namespace Java.Util
{
    internal static class Placeholder { }
}
