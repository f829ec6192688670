// Stand-in for Java.Lang.Object / Throwable / Exception / Long / Class / Reflect.Method (Mono.Android): managed
// peers of Java objects on the in-process Java heap. A peer made in managed code is its own Java object and
// gets its handle on first use; a peer made over an existing handle (bindings, GetObject) wraps that object.
using System;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>Handle, ownership and wrapping shared by Object and Throwable.</summary>
    struct PeerState
    {
        IntPtr handle;
        bool managedBorn, disposed;

        public void BornInManagedCode() => managedBorn = true;

        /// <summary>The handle as it is, without giving a managed-born peer one.</summary>
        public IntPtr Current => handle;

        public IntPtr Handle(IJavaPeerable self)
        {
            if (handle == IntPtr.Zero && managedBorn && !disposed)
                handle = JavaHeap.NewRef(self);
            return handle;
        }

        public void Set(IJavaPeerable self, IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
            if (value == IntPtr.Zero) return;
            if (transfer == JniHandleOwnership.DoNotTransfer) JavaHeap.AddRef(value);
            JavaHeap.BindPeer(value, self);
        }

        public void Dispose()
        {
            disposed = true;
            var h = handle;
            handle = IntPtr.Zero;
            JavaHeap.Release(h);
        }
    }

    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));
        PeerState peer;

        public Object() { peer.BornInManagedCode(); }
        public Object(IntPtr handle, JniHandleOwnership transfer) { SetHandle(handle, transfer); }

        public IntPtr Handle => peer.Handle(this);
        public JniObjectReference PeerReference => new JniObjectReference(Handle);
        public virtual JniPeerMembers JniPeerMembers => _members;
        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;
        protected virtual Type ThresholdType => _members.ManagedPeerType;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) => peer.Set(this, value, transfer);

        public Class Class => new Class(JavaHeap.ClassOf(JavaHeap.Target(Handle)));

        public void Dispose()
        {
            Dispose(true);
            peer.Dispose();
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing) { }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            (T)GetObject(handle, transfer, typeof(T));

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            (T)GetObject(handle, transfer, typeof(T));

        /// <summary>The peer of a handle: the existing one, or a new wrapper of the most fitting bound type.</summary>
        internal static object GetObject(IntPtr handle, JniHandleOwnership transfer, Type type)
        {
            if (handle == IntPtr.Zero) return null;
            var existing = JavaHeap.Peer(handle);
            if (existing != null && type.IsInstanceOfType(existing)) {
                if (transfer != JniHandleOwnership.DoNotTransfer) JavaHeap.Release(handle);
                return existing;
            }
            var cls = JavaHeap.ClassOf(JavaHeap.Target(handle));
            var wrapper = type;
            var mapped = TypeMap.Find(cls);
            if (mapped != null && type.IsAssignableFrom(mapped) && !mapped.IsAbstract)
                wrapper = mapped;
            else if (type == typeof(Throwable) && cls.EndsWith("Exception"))
                wrapper = typeof(Exception);
            if (wrapper.IsInterface || wrapper.IsAbstract)
                wrapper = TypeMap.InvokerOf(wrapper) ?? throw new InvalidCastException($"no managed type wraps {cls} as {type}");
            return Activator.CreateInstance(wrapper, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { handle, transfer }, null);
        }
    }

    [Register("java/lang/Throwable", DoNotGenerateAcw = true)]
    public class Throwable : System.Exception, IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Throwable", typeof(Throwable));
        PeerState peer;

        public Throwable() { peer.BornInManagedCode(); }
        public Throwable(string message) : base(message) { peer.BornInManagedCode(); }
        public Throwable(string message, System.Exception innerException) : base(message, innerException) { peer.BornInManagedCode(); }
        public Throwable(IntPtr handle, JniHandleOwnership transfer) { SetHandle(handle, transfer); }

        public IntPtr Handle => peer.Handle(this);
        public JniObjectReference PeerReference => new JniObjectReference(Handle);
        public virtual JniPeerMembers JniPeerMembers => _members;
        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;
        protected virtual Type ThresholdType => _members.ManagedPeerType;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) => peer.Set(this, value, transfer);

        /// <summary>The Java exception's message when it was raised on the Java side.</summary>
        public override string Message =>
            JavaHeap.Target(peer.Current) is JavaThrowable t && t.Message != null ? t.Message : base.Message;

        /// <summary>A managed exception seen from Java (what the runtime hands to an uncaught-exception handler).</summary>
        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);

        public void Dispose()
        {
            Dispose(true);
            peer.Dispose();
        }
        protected virtual void Dispose(bool disposing) { }
    }

    [Register("java/lang/Exception", DoNotGenerateAcw = true)]
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    [Register("java/lang/Long", DoNotGenerateAcw = true)]
    public sealed class Long : Object
    {
        Long(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public override string ToString() => JavaHeap.Target(Handle)?.ToString();
    }

    [Register("java/lang/Class", DoNotGenerateAcw = true)]
    public sealed class Class : Object
    {
        internal Class(string name) { Name = name.Replace('/', '.'); }
        public string Name { get; }

        /// <summary>Java reflection: the public method of that name (parameter types are matched by the callee).</summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) => new Reflect.Method(name);
    }
}

namespace Java.Lang.Reflect
{
    [Register("java/lang/reflect/Method", DoNotGenerateAcw = true)]
    public sealed class Method : Java.Lang.Object
    {
        readonly string name;
        internal Method(string name) { this.name = name; }

        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            var javaArgs = Array.ConvertAll(args ?? new Java.Lang.Object[0], a => JavaHeap.Target(a?.Handle ?? IntPtr.Zero));
            var result = JavaHeap.Call(JavaHeap.Target(obj.Handle), name, null, javaArgs);
            return result as Java.Lang.Object ??
                (Java.Lang.Object)Java.Lang.Object.GetObject(JavaHeap.NewRef(result), JniHandleOwnership.TransferLocalRef, typeof(Java.Lang.Object));
        }
    }
}
