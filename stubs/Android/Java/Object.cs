// Stand-in for Java.Lang.Object (Mono.Android): the base of every bound Java type.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public void Dispose() { }
    }
}
