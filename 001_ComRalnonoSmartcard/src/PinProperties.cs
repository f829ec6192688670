/*
 * Wraps the Java class com/ralnono/smartcard/PinProperties so managed code can build instances and
 * call its int getters, clear and fromByteArray over JNI, with every call routed through the
 * shared static _members cache. Calls can also run the other way: each Java method named in a
 * Register attribute has a handler getter that builds and keeps a delegate to a static n_ method.
 * That n_ method looks up the managed peer and calls the managed member, so managed subclass
 * overrides run when Java calls them. Byte arrays are copied into a Java array before a call and
 * copied back afterwards, so changes made on either side are seen by the caller.
 */
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using System;

namespace Com.Ralnono.Smartcard
{
    /// <summary>
    /// DoNotGenerateAcw = true means no Android callable wrapper is produced for this type; it
    /// binds to the Java class named here.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/ralnono/smartcard/PinProperties", DoNotGenerateAcw = true)]
    public class PinProperties : global::Java.Lang.Object
    {
        /// <summary>
        /// JNI class handle for the Java class, read from the _members cache.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Every invoke in this type uses this one shared static instance, so the Java class and
        /// method IDs are looked up per class rather than per object.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// Together with ThresholdType, tells the Java.Lang.Object base which Java class and
        /// managed type this binding level corresponds to.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java reference instead of creating a Java object; transfer says
        /// whether this wrapper takes ownership of that handle.
        /// </summary>
        protected PinProperties (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Stays null until the runtime first asks for the handler, then holds the delegate for
        /// reuse.
        /// </summary>
        static Delegate cb_getEntryValidationCondition;
#pragma warning disable 0169
        /// <summary>
        /// Named as the connector in the Register attribute on the EntryValidationCondition getter;
        /// the delegate is created on the first request and cached afterwards.
        /// </summary>
        static Delegate GetGetEntryValidationConditionHandler ()
        {
            if (cb_getEntryValidationCondition == null)
                cb_getEntryValidationCondition = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEntryValidationCondition);
            return cb_getEntryValidationCondition;
        }

        /// <summary>
        /// Entry point when Java calls getEntryValidationCondition on an object with a managed
        /// peer. It finds the peer without taking ownership of the reference and reads the virtual
        /// property, so a subclass override supplies the value.
        /// </summary>
        static int n_GetEntryValidationCondition (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Ralnono.Smartcard.PinProperties __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinProperties> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.EntryValidationCondition;
        }
#pragma warning restore 0169

        static Delegate cb_getLcdLayout;
#pragma warning disable 0169
        /// <summary>
        /// Same lazy caching as the other handlers, for getLcdLayout.
        /// </summary>
        static Delegate GetGetLcdLayoutHandler ()
        {
            if (cb_getLcdLayout == null)
                cb_getLcdLayout = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetLcdLayout);
            return cb_getLcdLayout;
        }

        static int n_GetLcdLayout (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Ralnono.Smartcard.PinProperties __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinProperties> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.LcdLayout;
        }
#pragma warning restore 0169

        static Delegate cb_getTimeOut2;
#pragma warning disable 0169
        /// <summary>
        /// Same lazy caching, for getTimeOut2.
        /// </summary>
        static Delegate GetGetTimeOut2Handler ()
        {
            if (cb_getTimeOut2 == null)
                cb_getTimeOut2 = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetTimeOut2);
            return cb_getTimeOut2;
        }

        static int n_GetTimeOut2 (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Ralnono.Smartcard.PinProperties __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinProperties> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.TimeOut2;
        }
#pragma warning restore 0169

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinProperties']/constructor[@name='PinProperties' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public unsafe PinProperties () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // If the handle is already set, the Java object already exists, so creating a second
            // one is skipped.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;


            global::Java.Interop.JniObjectReference native__p;
            // Passing the runtime type lets a managed subclass get its own matching Java class
            // instead of the base class.
            native__p = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
            // Takes ownership of the new local reference, turning it into this object's handle.
            SetHandle (native__p.Handle, JniHandleOwnership.TransferLocalRef);
            // Runs the Java no-argument constructor on the object made by StartCreateInstance.
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinProperties']/constructor[@name='PinProperties' and count(parameter)=2 and parameter[1][@type='byte[]'] and parameter[2][@type='int']]"
        [Register (".ctor", "([BI)V", "")]
        public unsafe PinProperties (byte[] p0, int p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;

            // Copies the managed bytes into a new Java byte array for the call.
            IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewArray (p0);
            try {
                // Argument order must match the "([BI)V" signature: the byte array first, then the
                // int.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (native_p0);
                __args [1] = new JniArgumentValue (p1);
                global::Java.Interop.JniObjectReference native__p = _members.InstanceMethods.StartCreateInstance ("([BI)V", ((object) this).GetType (), __args);
                SetHandle (native__p.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("([BI)V", this, __args);
            } finally {
                // Copies the Java array back into p0 so that changes made by the Java constructor
                // reach the caller, then frees the local reference.
                if (p0 != null) {
                    global::Android.Runtime.JNIEnv.CopyArray (native_p0, p0);
                    global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
                }
                // Keeps p0 reachable until the native calls above have finished.
                GC.KeepAlive (p0);
            }
        }

        public virtual unsafe int EntryValidationCondition {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinProperties']/method[@name='getEntryValidationCondition' and count(parameter)=0]"
            [Register ("getEntryValidationCondition", "()I", "GetGetEntryValidationConditionHandler")]
            get {
                // The id joins the Java method name with its JNI signature: no arguments, int
                // result.
                const string __id = "getEntryValidationCondition.()I";

                // A virtual call, so an override in a Java subclass is the one that runs; null
                // because there are no arguments.
                var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
                return __rm;
            }
        }

        public virtual unsafe int LcdLayout {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinProperties']/method[@name='getLcdLayout' and count(parameter)=0]"
            [Register ("getLcdLayout", "()I", "GetGetLcdLayoutHandler")]
            get {
                const string __id = "getLcdLayout.()I";

                var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
                return __rm;
            }
        }

        public virtual unsafe int TimeOut2 {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinProperties']/method[@name='getTimeOut2' and count(parameter)=0]"
            [Register ("getTimeOut2", "()I", "GetGetTimeOut2Handler")]
            get {
                const string __id = "getTimeOut2.()I";

                var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
                return __rm;
            }
        }

        /// <summary>
        /// Cached delegate for the clear callback, created on the first request.
        /// </summary>
        static Delegate cb_clear;
#pragma warning disable 0169
        static Delegate GetClearHandler ()
        {
            if (cb_clear == null)
                cb_clear = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Clear);
            return cb_clear;
        }

        /// <summary>
        /// Runs when Java calls clear, forwarding to the virtual managed Clear so overrides apply.
        /// </summary>
        static void n_Clear (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Ralnono.Smartcard.PinProperties __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinProperties> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Clear ();
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinProperties']/method[@name='clear' and count(parameter)=0]"
        [Register ("clear", "()V", "GetClearHandler")]
        public virtual unsafe void Clear ()
        {
            const string __id = "clear.()V";

            // Void virtual call with no arguments.
            _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
        }

        static Delegate cb_fromByteArray_arrayBI;
#pragma warning disable 0169
        static Delegate GetFromByteArray_arrayBIHandler ()
        {
            if (cb_fromByteArray_arrayBI == null)
                cb_fromByteArray_arrayBI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_FromByteArray_arrayBI);
            return cb_fromByteArray_arrayBI;
        }

        /// <summary>
        /// Runs when Java calls fromByteArray on an object with a managed peer.
        /// </summary>
        static void n_FromByteArray_arrayBI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            global::Com.Ralnono.Smartcard.PinProperties __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinProperties> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Copies the Java array into a new managed array without taking ownership of the Java
            // reference.
            byte[] p0 = (byte[]) global::Android.Runtime.JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
            __this.FromByteArray (p0, p1);
            // Writes any changes made by the managed override back into the caller's Java array.
            if (p0 != null)
                global::Android.Runtime.JNIEnv.CopyArray (p0, native_p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinProperties']/method[@name='fromByteArray' and count(parameter)=2 and parameter[1][@type='byte[]'] and parameter[2][@type='int']]"
        [Register ("fromByteArray", "([BI)V", "GetFromByteArray_arrayBIHandler")]
        public virtual unsafe void FromByteArray (byte[] p0, int p1)
        {
            // Signature "([BI)V": a byte array and an int, no result.
            const string __id = "fromByteArray.([BI)V";

            IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewArray (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (native_p0);
                __args [1] = new JniArgumentValue (p1);
                // Java may change the array; the finally block copies those changes back into p0.
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                if (p0 != null) {
                    global::Android.Runtime.JNIEnv.CopyArray (native_p0, p0);
                    global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
                }
                GC.KeepAlive (p0);
            }
        }

        /// <summary>
        /// Built once per class from the Java class name and managed type, and used by every
        /// constructor and accessor above.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/ralnono/smartcard/PinProperties", typeof (PinProperties));
    }
}
