// Stand-in for Android.Runtime (JNIEnv, JValue, RegisterAttribute, XAPeerMembers, JNINativeWrapper, JavaList,
// AndroidEnvironment, ResourceIdManager): JNIEnv's calls work on the in-process Java heap (Java.Interop.JavaHeap).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property |
        AttributeTargets.Constructor | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] internal bool z;
        [FieldOffset(0)] internal sbyte b;
        [FieldOffset(0)] internal char c;
        [FieldOffset(0)] internal short s;
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal long j;
        [FieldOffset(0)] internal float f;
        [FieldOffset(0)] internal double d;
        [FieldOffset(0)] internal IntPtr l;
        public JValue(int value) : this() { i = value; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>Java calls into managed code go straight to the delegate here (no native frame to guard).</summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg ?? throw new ArgumentNullException(nameof(dlg));
    }

    public static class JNIEnv
    {
        static object[] Read(string sig, JValue[] args)
        {
            var ps = Signature.Parameters(sig, out _);
            var r = new object[ps.Count];
            for (int n = 0; n < ps.Count; n++) {
                var a = args[n];
                r[n] = Signature.Value(ps[n], a.z, a.b, a.c, a.s, a.i, a.j, a.f, a.d, a.l);
            }
            return r;
        }

        public static IntPtr NewString(string text) => JavaHeap.NewRef(text == null ? null : new string(text.AsSpan()));

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var s = (string)JavaHeap.Target(value);
            if (transfer != JniHandleOwnership.DoNotTransfer) JavaHeap.Release(value);
            return s;
        }

        public static IntPtr NewArray(byte[] array) => JavaHeap.NewRef(array?.Clone());

        public static IntPtr NewArray<T>(T[] array) => JavaHeap.NewRef(array == null ? null :
            typeof(T).IsPrimitive ? array.Clone() : array.Select(x => JavaHeap.ToJava(x)).ToArray());

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            if (array_ptr == IntPtr.Zero) return null;
            var source = (Array)JavaHeap.Target(array_ptr);
            var result = Array.CreateInstance(element_type, source.Length);
            for (int n = 0; n < source.Length; n++)
                result.SetValue(element_type.IsPrimitive ? Convert.ChangeType(source.GetValue(n), element_type)
                    : JavaHeap.ToManaged(source.GetValue(n), element_type), n);
            if (transfer != JniHandleOwnership.DoNotTransfer) JavaHeap.Release(array_ptr);
            return result;
        }

        /// <summary>Java array into the managed one (the response bytes a Java method wrote reach the caller).</summary>
        public static void CopyArray(IntPtr src, byte[] dest) => Array.Copy((byte[])JavaHeap.Target(src), dest, dest.Length);

        public static void CopyArray(byte[] src, IntPtr dest) => Array.Copy(src, (byte[])JavaHeap.Target(dest), src.Length);

        public static void CopyArray<T>(IntPtr src, T[] dest)
        {
            var source = (Array)JavaHeap.Target(src);
            for (int n = 0; n < dest.Length; n++)
                dest[n] = (T)JavaHeap.ToManaged(source.GetValue(n), typeof(T));
        }

        public static void CopyArray<T>(T[] src, IntPtr dest)
        {
            var target = (Array)JavaHeap.Target(dest);
            for (int n = 0; n < src.Length; n++)
                target.SetValue(typeof(T).IsPrimitive ? src[n] : JavaHeap.ToJava(src[n]), n);
        }

        public static void DeleteLocalRef(IntPtr jobject) => JavaHeap.Release(jobject);
        public static void DeleteGlobalRef(IntPtr jobject) => JavaHeap.Release(jobject);

        public static IntPtr NewGlobalRef(IntPtr jobject)
        {
            JavaHeap.AddRef(jobject);
            return jobject;
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            if (value == null) return IntPtr.Zero;
            var h = value.Handle;
            JavaHeap.AddRef(h);
            return h;
        }

        public static IntPtr GetObjectClass(IntPtr jobject)
        {
            var h = JavaHeap.ClassRef(JavaHeap.ClassOf(JavaHeap.Target(jobject)));
            JavaHeap.AddRef(h);
            return h;
        }

        public static string GetClassNameFromInstance(IntPtr jobject) => JavaHeap.ClassOf(JavaHeap.Target(jobject))?.Replace('/', '.');

        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => JavaHeap.IsInstanceOf(obj, ((JavaClassObject)JavaHeap.Target(clazz)).Name);

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) =>
            JavaHeap.MethodId(((JavaClassObject)JavaHeap.Target(kls)).Name, name, signature);

        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            var m = (JavaMethodId)JavaHeap.Target(jmethod);
            var count = Signature.Parameters(m.Sig, out _).Count;
            var args = new JValue[count];
            for (int n = 0; n < count; n++) args[n] = parms[n];
            JavaHeap.Call(JavaHeap.Target(jobject), m.Name, m.Sig, Read(m.Sig, args));
        }

        public static string GetJniName(Type type) => TypeMap.JniNameOf(type);

        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] constructorParameters) =>
            JavaHeap.NewRef(JavaHeap.Create(jniClassName, null));

        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] constructorParameters) =>
            ((JavaInstance)JavaHeap.Target(instance)).Init(signature, Read(signature, constructorParameters));
    }

    /// <summary>java.util.ArrayList seen from managed code; items live on the Java side.</summary>
    [Register("java/util/ArrayList", DoNotGenerateAcw = true)]
    public class JavaList : Java.Lang.Object, IList
    {
        internal JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        internal List<object> Items => (List<object>)JavaHeap.Target(Handle);

        public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer) =>
            handle == IntPtr.Zero ? null : new JavaList(handle, transfer);

        public static IntPtr ToLocalJniHandle(IList items)
        {
            if (items == null) return IntPtr.Zero;
            if (items is JavaList jl) { JavaHeap.AddRef(jl.Handle); return jl.Handle; }
            var list = new JavaArrayList();
            foreach (var o in items) list.Add(JavaHeap.ToJava(o));
            return JavaHeap.NewRef(list);
        }

        public object this[int index] { get => JavaHeap.ToManaged(Items[index], typeof(object)); set => Items[index] = JavaHeap.ToJava(value); }
        public int Count => Items.Count;
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public bool IsSynchronized => false;
        public object SyncRoot => Items;
        public int Add(object value) { Items.Add(JavaHeap.ToJava(value)); return Items.Count - 1; }
        public void Clear() => Items.Clear();
        public bool Contains(object value) => IndexOf(value) >= 0;
        public int IndexOf(object value) => Items.FindIndex(x => Equals(x, JavaHeap.ToJava(value)));
        public void Insert(int index, object value) => Items.Insert(index, JavaHeap.ToJava(value));
        public void Remove(object value) { int n = IndexOf(value); if (n >= 0) Items.RemoveAt(n); }
        public void RemoveAt(int index) => Items.RemoveAt(index);
        public void CopyTo(Array array, int index) { for (int n = 0; n < Count; n++) array.SetValue(this[n], index + n); }
        public IEnumerator GetEnumerator() { for (int n = 0; n < Count; n++) yield return this[n]; }
    }

    public class JavaList<T> : JavaList, IList<T>
    {
        JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public static new IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) =>
            handle == IntPtr.Zero ? null : new JavaList<T>(handle, transfer);

        public static IntPtr ToLocalJniHandle(IList<T> items) => JavaList.ToLocalJniHandle((IList)items?.ToList());

        public new T this[int index] { get => (T)JavaHeap.ToManaged(Items[index], typeof(T)); set => Items[index] = JavaHeap.ToJava(value); }
        public void Add(T item) => Items.Add(JavaHeap.ToJava(item));
        public bool Contains(T item) => IndexOf(item) >= 0;
        public int IndexOf(T item) => base.IndexOf(item);
        public void Insert(int index, T item) => base.Insert(index, item);
        public bool Remove(T item) { int n = IndexOf(item); if (n < 0) return false; Items.RemoveAt(n); return true; }
        public void CopyTo(T[] array, int index) { for (int n = 0; n < Count; n++) array[index + n] = this[n]; }
        public new IEnumerator<T> GetEnumerator() { for (int n = 0; n < Count; n++) yield return this[n]; }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>What the runtime does with an exception that escapes to the Java side (the phone calls it for the app's loop).</summary>
        public static bool RaiseUnhandled(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
