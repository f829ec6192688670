/*
 * Lets managed code throw, catch and construct the reader SDK's general Java exception as a
 * Java.Lang.Exception. Every public constructor follows the same sequence. It skips everything if
 * a Java peer is already bound. Otherwise it marshals the arguments into a stack array, has the
 * shared peer-member table allocate the Java object, binds that handle to this instance, and then
 * runs the matching Java constructor. The protected handle constructor is how the runtime wraps a
 * Java exception that already exists.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Ralnono.Smartcard
{
    /// <summary>
    /// DoNotGenerateAcw keeps the build from emitting a Java wrapper class, so the SDK's own Java
    /// class is used as is.
    /// </summary>
    [Register("com/ralnono/smartcard/ReaderException", DoNotGenerateAcw = true)]
    public class ReaderException : Java.Lang.Exception
    {
        /// <summary>
        /// Holds the JNI class reference and the cached method IDs for this type; the class name
        /// must match the SDK exactly or every lookup fails at run time.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/ralnono/smartcard/ReaderException", typeof(ReaderException));

        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        #region Constructors

        /// <summary>
        /// Wraps an existing Java object; transfer says whether this instance takes over the JNI
        /// reference it is given.
        /// </summary>
        protected ReaderException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "(Ljava/lang/String;Ljava/lang/Throwable;)V", "")]
        public unsafe ReaderException (string p0, Java.Lang.Throwable p1)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Ljava/lang/String;Ljava/lang/Throwable;)V";
            // A nonzero Handle means a Java peer is already bound, so no second Java object is
            // created.
            if (Handle != IntPtr.Zero)
                return;
            // The Java string is a local reference owned here, hence the delete in finally once
            // the Java constructor has returned or thrown.
            IntPtr nativeMessage = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* args = stackalloc JniArgumentValue [2];
                args [0] = new JniArgumentValue (nativeMessage);
                // A null cause is passed to Java as a null reference; otherwise the wrapper's
                // handle is passed.
                args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : p1.Handle);
                var reference = _members.InstanceMethods.StartCreateInstance (signature, GetType (), args);
                // The handle must be bound before FinishCreateInstance runs the Java constructor,
                // so any call back from Java during construction finds this managed object.
                SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance (signature, this, args);
            } finally {
                JNIEnv.DeleteLocalRef (nativeMessage);
                // Keeps p1 reachable until the JNI calls are over, so its handle cannot be
                // released while Java still reads it.
                GC.KeepAlive (p1);
            }
        }

        [Register (".ctor", "(Ljava/lang/Throwable;)V", "")]
        public unsafe ReaderException (Java.Lang.Throwable p0)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Ljava/lang/Throwable;)V";
            if (Handle != IntPtr.Zero)
                return;
            try {
                JniArgumentValue* args = stackalloc JniArgumentValue [1];
                args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
                var reference = _members.InstanceMethods.StartCreateInstance (signature, GetType (), args);
                SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance (signature, this, args);
            } finally {
                GC.KeepAlive (p0);
            }
        }

        [Register (".ctor", "(Ljava/lang/String;)V", "")]
        public unsafe ReaderException (string p0)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Ljava/lang/String;)V";
            if (Handle != IntPtr.Zero)
                return;
            IntPtr nativeMessage = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* args = stackalloc JniArgumentValue [1];
                args [0] = new JniArgumentValue (nativeMessage);
                var reference = _members.InstanceMethods.StartCreateInstance (signature, GetType (), args);
                SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance (signature, this, args);
            } finally {
                JNIEnv.DeleteLocalRef (nativeMessage);
            }
        }

        [Register (".ctor", "()V", "")]
        public unsafe ReaderException ()
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "()V";
            if (Handle != IntPtr.Zero)
                return;
            // With no arguments, null stands in for the argument array.
            var reference = _members.InstanceMethods.StartCreateInstance (signature, GetType (), null);
            SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance (signature, this, null);
        }

        #endregion
    }
}
