// Stand-in for the Java VM behind Java.Interop / Android.Runtime: the in-process "Java heap".
// A handle names one Java-side object (a string, an array, a java.util list, a Java class, a method id,
// an instance of a host stand-in class, or a managed peer that is its own Java object) and carries a
// reference count (local and global references alike). Calls from the bindings are dispatched by
// (Java class, "name.sig") to the managed stand-in of that Java class (JavaInstance); calls from a stand-in
// back into a managed peer (listeners) go to the peer's method that carries the matching [Register].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    /// <summary>The Java-side object of a class the host stands in for.</summary>
    public abstract class JavaInstance
    {
        public virtual string JavaClass => GetType().Name;

        /// <summary>Runs the Java constructor of that signature.</summary>
        public virtual void Init(string sig, object[] args)
        {
            if (args.Length != 0)
                throw new MissingMethodException($"{JavaClass}.<init>{sig} has no stand-in");
        }

        /// <summary>Runs the Java method name+sig; arguments and result are Java-side objects.</summary>
        public abstract object Invoke(string name, string sig, object[] args);

        protected MissingMethodException NoSuchMethod(string name, string sig) =>
            new MissingMethodException($"{JavaClass}.{name}{sig} has no stand-in");
    }

    /// <summary>A Java object of a class with no stand-in (e.g. a generated callable wrapper); its managed peer answers.</summary>
    sealed class JavaPlainObject : JavaInstance
    {
        readonly string cls;
        public JavaPlainObject(string cls) { this.cls = cls; }
        public override string JavaClass => cls;
        public override void Init(string sig, object[] args) { }
        public override object Invoke(string name, string sig, object[] args) => throw NoSuchMethod(name, sig);
    }

    /// <summary>java.lang.Throwable and its subclasses on the Java side.</summary>
    public class JavaThrowable : JavaInstance
    {
        readonly string cls;
        public string Message { get; private set; }
        public JavaThrowable(string cls, string message = null) { this.cls = cls; Message = message; }
        public override string JavaClass => cls;
        /// <summary>Throwable(String), Throwable(String, Throwable), Throwable(Throwable), Throwable(): the message is the string.</summary>
        public override void Init(string sig, object[] args)
        {
            foreach (var a in args)
                if (a is string s) Message = s;
        }
        public override object Invoke(string name, string sig, object[] args) => throw NoSuchMethod(name, sig);
    }

    /// <summary>Thrown by a stand-in to raise a Java exception; the binding's caller gets the mapped managed peer.</summary>
    public sealed class JavaThrow : Exception
    {
        public JavaThrowable Throwable { get; }
        public JavaThrow(string javaClass, string message) : base(message) { Throwable = new JavaThrowable(javaClass, message); }
    }

    sealed class JavaClassObject { public string Name; }
    sealed class JavaMethodId { public string Name, Sig; }
    /// <summary>java.util.ArrayList on the Java side.</summary>
    sealed class JavaArrayList : List<object> { }

    public static class JavaHeap
    {
        sealed class Entry { public object Target; public IJavaPeerable Peer; public int Count; }

        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, Entry> byHandle = new Dictionary<IntPtr, Entry>();
        static readonly Dictionary<object, IntPtr> byTarget = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, Func<JavaInstance>> classes = new Dictionary<string, Func<JavaInstance>>();
        static readonly Dictionary<string, IntPtr> classHandles = new Dictionary<string, IntPtr>();
        static readonly Dictionary<string, IntPtr> methodIds = new Dictionary<string, IntPtr>();
        static long next = 0x10000;

        static JavaHeap() => Android.Devices.JavaClasses.RegisterAll();

        /// <summary>Runs the static constructor (the stand-in classes register themselves there).</summary>
        internal static void EnsureStarted() { }

        /// <summary>Declares the stand-in that plays a Java class.</summary>
        public static void RegisterClass(string javaClass, Func<JavaInstance> create)
        {
            lock (gate) classes[javaClass] = create;
        }

        /// <summary>A new reference to the Java-side object (one more reference when it already has a handle).</summary>
        public static IntPtr NewRef(object target)
        {
            if (target == null) return IntPtr.Zero;
            lock (gate) {
                if (byTarget.TryGetValue(target, out var h)) { byHandle[h].Count++; return h; }
                h = new IntPtr(next += 8);
                byHandle[h] = new Entry { Target = target, Peer = target as IJavaPeerable, Count = 1 };
                byTarget[target] = h;
                return h;
            }
        }

        public static void AddRef(IntPtr h)
        {
            if (h == IntPtr.Zero) return;
            lock (gate) Get(h).Count++;
        }

        public static void Release(IntPtr h)
        {
            if (h == IntPtr.Zero) return;
            lock (gate) {
                if (!byHandle.TryGetValue(h, out var e)) return;
                if (--e.Count > 0) return;
                byHandle.Remove(h);
                byTarget.Remove(e.Target);
            }
        }

        static Entry Get(IntPtr h)
        {
            if (!byHandle.TryGetValue(h, out var e))
                throw new ArgumentException($"JNI handle 0x{h.ToInt64():x} is not a live reference");
            return e;
        }

        /// <summary>The Java-side object a handle names (null for a null handle).</summary>
        public static object Target(IntPtr h)
        {
            if (h == IntPtr.Zero) return null;
            lock (gate) return Get(h).Target;
        }

        internal static IJavaPeerable Peer(IntPtr h)
        {
            lock (gate) return Get(h).Peer;
        }

        internal static void BindPeer(IntPtr h, IJavaPeerable peer)
        {
            lock (gate) {
                var e = Get(h);
                if (e.Peer == null) e.Peer = peer;
            }
        }

        internal static IntPtr ClassRef(string name)
        {
            lock (gate) {
                if (!classHandles.TryGetValue(name, out var h))
                    classHandles[name] = h = NewRef(new JavaClassObject { Name = name });
                return h;
            }
        }

        internal static IntPtr MethodId(string cls, string name, string sig)
        {
            lock (gate) {
                var key = cls + "." + name + sig;
                if (!methodIds.TryGetValue(key, out var h))
                    methodIds[key] = h = NewRef(new JavaMethodId { Name = name, Sig = sig });
                return h;
            }
        }

        /// <summary>Creates the Java object of a class (its constructor runs later in Init).</summary>
        internal static JavaInstance Create(string javaClass, Type managedPeerType)
        {
            Func<JavaInstance> f;
            lock (gate) classes.TryGetValue(javaClass, out f);
            if (f != null) return f();
            if (managedPeerType != null && typeof(Java.Lang.Throwable).IsAssignableFrom(managedPeerType))
                return new JavaThrowable(javaClass);
            return new JavaPlainObject(javaClass);
        }

        /// <summary>The JNI class name of a Java-side object.</summary>
        public static string ClassOf(object target) => target switch {
            null => null,
            string => "java/lang/String",
            JavaInstance ji => ji.JavaClass,
            JavaClassObject => "java/lang/Class",
            JavaArrayList => "java/util/ArrayList",
            long => "java/lang/Long",
            Array a => "[" + Signature.Of(a.GetType().GetElementType()),
            IJavaPeerable p => TypeMap.JniNameOf(p.GetType()),
            _ => "java/lang/Object",
        };

        /// <summary>Java's instanceof against a class name, for the stand-ins and for managed peers.</summary>
        internal static bool IsInstanceOf(IntPtr h, string cls)
        {
            if (h == IntPtr.Zero) return false;
            object target; IJavaPeerable peer;
            lock (gate) { var e = Get(h); target = e.Target; peer = e.Peer; }
            if (cls == "java/lang/Object" || ClassOf(target) == cls) return true;
            var mapped = TypeMap.Find(cls);
            return peer != null && mapped != null && mapped.IsInstanceOfType(peer);
        }

        /// <summary>Calls a Java method on a Java-side object: a stand-in answers itself, a managed peer through its [Register]ed member.</summary>
        public static object Call(object target, string name, string sig, params object[] args)
        {
            if (target is JavaInstance ji && !(ji is JavaPlainObject))
                return ji.Invoke(name, sig, args);
            IJavaPeerable peer;
            lock (gate) peer = byTarget.TryGetValue(target, out var h) ? byHandle[h].Peer : target as IJavaPeerable;
            if (peer == null)
                throw new MissingMethodException($"{ClassOf(target)}.{name}{sig} has no stand-in");
            var m = TypeMap.RegisteredMethod(peer.GetType(), name, sig)
                ?? throw new MissingMethodException($"{peer.GetType()} has no member registered as {name}{sig}");
            var ps = m.GetParameters();
            var margs = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                margs[i] = ToManaged(args[i], ps[i].ParameterType);
            try {
                return m.Invoke(peer, margs);
            } catch (TargetInvocationException e) when (e.InnerException != null) {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>A Java-side value as the managed type asks (peers wrapped, primitives as they are).</summary>
        internal static object ToManaged(object javaValue, Type type)
        {
            if (javaValue == null || type.IsInstanceOfType(javaValue) && !(javaValue is Array)) return javaValue;
            if (javaValue is Array a && type.IsArray && type.GetElementType().IsPrimitive)
                return a.Clone();
            var h = NewRef(javaValue);
            return Java.Lang.Object.GetObject(h, JniHandleOwnership.TransferLocalRef, type);
        }

        internal static object ToJava(object managed) => managed switch {
            null => null,
            string s => s,
            Array a when a.GetType().GetElementType().IsPrimitive => a.Clone(),
            IJavaObject o => Target(o.Handle),
            _ => managed,
        };
    }
}
