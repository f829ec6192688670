/*
 * Exposes the SDK's Java exception for a card removed during use as a subclass of ReaderException,
 * so handlers that catch ReaderException also catch it. It keeps its own peer-member table and
 * repeats the base constructors. Each of them creates a Java RemovedCardException rather than a
 * ReaderException.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Ralnono.Smartcard
{
    [Register("com/ralnono/smartcard/RemovedCardException", DoNotGenerateAcw = true)]
    public class RemovedCardException : ReaderException
    {
        /// <summary>
        /// This is a separate table keyed by this class name; sharing the base table would resolve
        /// constructors against ReaderException instead.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/ralnono/smartcard/RemovedCardException", typeof(RemovedCardException));

        /// <summary>
        /// new hides the base class_ref, so this type reports its own Java class.
        /// </summary>
        internal static new IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Returning this table routes invocations inherited from the base class through the
        /// RemovedCardException Java class.
        /// </summary>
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
        /// Passes the reference to the base wrapping constructor, which only binds the handle and
        /// runs no Java constructor.
        /// </summary>
        protected RemovedCardException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "(Ljava/lang/String;Ljava/lang/Throwable;)V", "")]
        public unsafe RemovedCardException (string p0, Java.Lang.Throwable p1)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Ljava/lang/String;Ljava/lang/Throwable;)V";
            // Skips creation when a Java peer is already bound, so only one Java object backs this
            // instance.
            if (Handle != IntPtr.Zero)
                return;
            IntPtr nativeMessage = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* args = stackalloc JniArgumentValue [2];
                args [0] = new JniArgumentValue (nativeMessage);
                // A null cause becomes a null Java reference; otherwise its handle is passed.
                args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : p1.Handle);
                var reference = _members.InstanceMethods.StartCreateInstance (signature, GetType (), args);
                // The handle is bound before the Java constructor runs, so calls from Java during
                // construction reach this managed object.
                SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance (signature, this, args);
            } finally {
                // The message string's local reference is freed whether or not construction
                // throws, and p1 is kept reachable until the JNI calls are done.
                JNIEnv.DeleteLocalRef (nativeMessage);
                GC.KeepAlive (p1);
            }
        }

        [Register (".ctor", "(Ljava/lang/Throwable;)V", "")]
        public unsafe RemovedCardException (Java.Lang.Throwable p0)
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
        public unsafe RemovedCardException (string p0)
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
        public unsafe RemovedCardException ()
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
