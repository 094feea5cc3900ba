// Stand-in for Java.Lang.Object (Mono.Android): the base of every bound Java type. A plain value
// (string, byte[], array, number) handed across the bridge is carried in Value, as Bundle extras are.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        internal object Value;

        public Object() { }
        internal Object(object value) { Value = value; }

        public Class Class => Class.Of(GetType());
        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing) { }

        internal static Object Box(object value) => value == null ? null : value as Object ?? (value is int i ? new Integer(i) : new Object(value));
        internal static object Unbox(Object o) => o == null ? null : o is Integer i ? i.IntValue() : o.Value ?? o;

        public override string ToString() => Value != null ? System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture) : base.ToString();

        public static explicit operator string(Object o) => o == null ? null : o.Value as string ?? o.ToString();
        public static explicit operator byte[](Object o) => (byte[])o?.Value;
        public static explicit operator Object[](Object o) => (Object[])o?.Value;
        public static implicit operator Object(int value) => new Integer(value);
    }
}
