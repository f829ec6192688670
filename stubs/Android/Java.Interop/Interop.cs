// Stand-in for Java.Interop (JniPeerMembers, JniInstanceMethods, JniStaticFields, JniArgumentValue,
// JniObjectReference, IJavaPeerable, EventHelper, TypeManager): the bindings' calls go to the in-process
// Java heap (JavaHeap), which dispatches each (Java class, "name.sig") to the class's managed stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable
    {
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
    }

    public struct JniObjectReference
    {
        public IntPtr Handle { get; }
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public bool IsValid => Handle != IntPtr.Zero;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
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
        public JniArgumentValue(bool value) : this() { z = value; }
        public JniArgumentValue(sbyte value) : this() { b = value; }
        public JniArgumentValue(int value) : this() { i = value; }
        public JniArgumentValue(long value) : this() { j = value; }
        public JniArgumentValue(IntPtr value) : this() { l = value; }
    }

    /// <summary>JNI type descriptors: "(I[BLjava/lang/String;)V" split into parameter and return types.</summary>
    static class Signature
    {
        public static List<string> Parameters(string sig, out string ret)
        {
            var list = new List<string>();
            int p = sig.IndexOf('(') + 1;
            while (sig[p] != ')') {
                int start = p;
                while (sig[p] == '[') p++;
                if (sig[p] == 'L') p = sig.IndexOf(';', p);
                p++;
                list.Add(sig.Substring(start, p - start));
            }
            ret = sig.Substring(p + 1);
            return list;
        }

        public static string Of(Type t) =>
            t == typeof(bool) ? "Z" : t == typeof(sbyte) || t == typeof(byte) ? "B" : t == typeof(char) ? "C" :
            t == typeof(short) ? "S" : t == typeof(int) ? "I" : t == typeof(long) ? "J" : t == typeof(float) ? "F" :
            t == typeof(double) ? "D" : t == typeof(string) ? "Ljava/lang/String;" :
            t.IsArray ? "[" + Of(t.GetElementType()) : "L" + TypeMap.JniNameOf(t) + ";";

        /// <summary>Reads the native argument block into Java-side values.</summary>
        public static unsafe object[] Read(string sig, JniArgumentValue* args)
        {
            var ps = Parameters(sig, out _);
            var r = new object[ps.Count];
            for (int n = 0; n < ps.Count; n++)
                r[n] = Value(ps[n], args[n].z, args[n].b, args[n].c, args[n].s, args[n].i, args[n].j, args[n].f, args[n].d, args[n].l);
            return r;
        }

        public static object Value(string t, bool z, sbyte b, char c, short s, int i, long j, float f, double d, IntPtr l) => t[0] switch {
            'Z' => z, 'B' => b, 'C' => c, 'S' => s, 'I' => i, 'J' => j, 'F' => f, 'D' => d,
            _ => JavaHeap.Target(l),
        };
    }

    /// <summary>Java class name to managed type, from the [Register] attributes of the loaded assemblies.</summary>
    static class TypeMap
    {
        static readonly Dictionary<string, Type> map = new Dictionary<string, Type>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        public static Type Find(string jniName)
        {
            if (jniName == null) return null;
            lock (map) {
                if (map.TryGetValue(jniName, out var t) || (t = TypeManager.Lookup(jniName)) != null) return t;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
                    if (asm.IsDynamic || !scanned.Add(asm)) continue;
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    foreach (var type in types) {
                        var reg = type.GetCustomAttribute<RegisterAttribute>(false);
                        if (reg == null || type.IsInterface) continue;
                        if (!map.ContainsKey(reg.Name)) map[reg.Name] = type;
                    }
                }
                return map.TryGetValue(jniName, out t) ? t : null;
            }
        }

        public static string JniNameOf(Type t)
        {
            for (; t != null; t = t.BaseType) {
                var reg = t.GetCustomAttribute<RegisterAttribute>(false);
                if (reg != null) return reg.Name;
            }
            return "java/lang/Object";
        }

        /// <summary>The invoker class that wraps a Java object seen through a bound interface.</summary>
        public static Type InvokerOf(Type iface)
        {
            var reg = iface.GetCustomAttribute<RegisterAttribute>(false);
            var name = !string.IsNullOrEmpty(reg?.Connector) ? reg.Connector.Split(',')[0].Replace('/', '+') : iface.FullName + "Invoker";
            return iface.Assembly.GetType(name) ?? iface.Assembly.GetType(iface.FullName + "Invoker");
        }

        /// <summary>The member of a managed type registered for a Java method (class members, then interface members).</summary>
        public static MethodInfo RegisteredMethod(Type type, string name, string sig)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            static bool Matches(MemberInfo m, string name, string sig)
            {
                var r = m.GetCustomAttribute<RegisterAttribute>(false);
                return r != null && r.Name == name && (sig == null || r.Signature == sig);
            }
            for (var t = type; t != null; t = t.BaseType) {
                foreach (var m in t.GetMethods(all | BindingFlags.DeclaredOnly))
                    if (Matches(m, name, sig)) return m;
                foreach (var p in t.GetProperties(all | BindingFlags.DeclaredOnly))
                    foreach (var acc in p.GetAccessors(true))
                        if (Matches(acc, name, sig)) return acc;
            }
            foreach (var iface in type.GetInterfaces()) {
                var map = type.GetInterfaceMap(iface);
                for (int n = 0; n < map.InterfaceMethods.Length; n++)
                    if (Matches(map.InterfaceMethods[n], name, sig)) return map.TargetMethods[n];
            }
            return null;
        }
    }

    public class JniType
    {
        public string Name { get; }
        public JniType(string name) { Name = name; }
        public JniObjectReference PeerReference => new JniObjectReference(JavaHeap.ClassRef(Name));
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this);
            StaticFields = new JniStaticFields(this);
        }
        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticFields StaticFields { get; }
    }

    public sealed class JniInstanceMethods
    {
        readonly JniPeerMembers members;
        internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

        public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
        {
            return new JniObjectReference(JavaHeap.NewRef(JavaHeap.Create(members.JniPeerTypeName, declaringType ?? members.ManagedPeerType)));
        }

        public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
        {
            var target = (JavaInstance)JavaHeap.Target(self.PeerReference.Handle);
            target.Init(constructorSignature, Signature.Read(constructorSignature, parameters));
        }

        unsafe object Invoke(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
        {
            int dot = encodedMember.IndexOf('.');
            string name = encodedMember.Substring(0, dot), sig = encodedMember.Substring(dot + 1);
            var target = JavaHeap.Target(self.PeerReference.Handle)
                ?? throw new ObjectDisposedException(self.GetType().FullName, "the Java object is gone");
            try {
                return JavaHeap.Call(target, name, sig, Signature.Read(sig, parameters));
            } catch (JavaThrow t) {
                var h = JavaHeap.NewRef(t.Throwable);
                throw (Exception)Java.Lang.Object.GetObject(h, JniHandleOwnership.TransferLocalRef, typeof(Java.Lang.Throwable));
            }
        }

        public unsafe void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke(encodedMember, self, parameters);
        public unsafe bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)Invoke(encodedMember, self, parameters);
        public unsafe sbyte InvokeVirtualSByteMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (sbyte)Invoke(encodedMember, self, parameters);
        public unsafe int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)Invoke(encodedMember, self, parameters);
        public unsafe long InvokeVirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (long)Invoke(encodedMember, self, parameters);
        public unsafe JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
            new JniObjectReference(JavaHeap.NewRef(Invoke(encodedMember, self, parameters)));
    }

    /// <summary>Static fields of a Java class, kept per class by the stand-in (JavaStatics).</summary>
    public sealed class JniStaticFields
    {
        readonly JniPeerMembers members;
        internal JniStaticFields(JniPeerMembers members) { this.members = members; }

        object Read(string encodedMember)
        {
            if (!JavaStatics.TryGet(members.JniPeerTypeName, encodedMember, out var v))
                throw new MissingFieldException($"{members.JniPeerTypeName}.{encodedMember} has no stand-in");
            return v;
        }
        public int GetInt32Value(string encodedMember) => (int)Read(encodedMember);
        public long GetInt64Value(string encodedMember) => (long)Read(encodedMember);
        public JniObjectReference GetObjectValue(string encodedMember) => new JniObjectReference(JavaHeap.NewRef(Read(encodedMember)));
        public void SetValue(string encodedMember, JniObjectReference value) =>
            JavaStatics.Set(members.JniPeerTypeName, encodedMember, JavaHeap.Target(value.Handle));
    }

    /// <summary>The static fields the stand-in classes declare ("name.descriptor" per Java class).</summary>
    public static class JavaStatics
    {
        static readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        static readonly HashSet<string> declared = new HashSet<string>();

        public static void Declare(string javaClass, string field, object initial)
        {
            lock (fields) { declared.Add(javaClass + "." + field); fields[javaClass + "." + field] = initial; }
        }
        internal static bool TryGet(string javaClass, string field, out object value)
        {
            JavaHeap.EnsureStarted();
            lock (fields) {
                value = null;
                return declared.Contains(javaClass + "." + field) && fields.TryGetValue(javaClass + "." + field, out value);
            }
        }
        internal static void Set(string javaClass, string field, object value)
        {
            lock (fields) {
                if (!declared.Contains(javaClass + "." + field))
                    throw new MissingFieldException($"{javaClass}.{field} has no stand-in");
                fields[javaClass + "." + field] = value;
            }
        }
    }

    public static class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator,
            Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl)) {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty,
            Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl)) return;
            remove(impl);
            if (empty(impl)) {
                unsetListener(impl);
                implementor = null;
            }
        }
    }

    public static class TypeManager
    {
        static readonly List<(string[] packages, Converter<string, Type>[] lookups)> registered = new List<(string[], Converter<string, Type>[])>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (registered) registered.Add((packages, lookups));
        }

        internal static Type Lookup(string javaType)
        {
            lock (registered)
                foreach (var (packages, lookups) in registered)
                    for (int n = 0; n < packages.Length; n++)
                        if (javaType.StartsWith(packages[n] + "/") && lookups[n](javaType) is Type t) return t;
            return null;
        }

        /// <summary>Finds the managed type name for a Java type in "java/name:Managed.Type" mappings.</summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var m in mappings) {
                int colon = m.IndexOf(':');
                if (colon > 0 && m.Substring(0, colon) == javaType) return m.Substring(colon + 1);
            }
            return null;
        }
    }
}
