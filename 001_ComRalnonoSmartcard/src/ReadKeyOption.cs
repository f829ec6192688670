/*
 * Wraps the SDK's keypad-entry settings object so managed code can read and set its five integer
 * options and get them packed into bytes by the Java side. Each property forwards to the Java
 * getter or setter through the shared peer-member table, so the values live only in the Java
 * object. The static cb_ delegates and n_ methods form the reverse path. When a managed subclass
 * overrides a member, Java calls arrive at an n_ method, which looks up the managed wrapper for
 * the Java object and reads or writes the overridden member.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Ralnono.Smartcard
{
    [Register("com/ralnono/smartcard/ReadKeyOption", DoNotGenerateAcw = true)]
    public class ReadKeyOption : Java.Lang.Object
    {
        /// <summary>
        /// The method keys used below, such as getEchoLcdMode.()I, are resolved against the Java
        /// class named here; a key that does not match a Java method fails at run time.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/ralnono/smartcard/ReadKeyOption", typeof(ReadKeyOption));

        /// <summary>
        /// Each cb_ field caches one delegate that the runtime hands to Java for a managed
        /// override; holding it in a static field keeps it from being collected while Java may
        /// still call it.
        /// </summary>
        static Delegate cb_getEchoLcdMode;
        static Delegate cb_setEchoLcdMode_I;
        static Delegate cb_getEchoLcdStartPosition;
        static Delegate cb_setEchoLcdStartPosition_I;
        static Delegate cb_getKeyReturnCondition;
        static Delegate cb_setKeyReturnCondition_I;
        static Delegate cb_getPinMaxExtraDigit;
        static Delegate cb_setPinMaxExtraDigit_I;
        static Delegate cb_getTimeOut;
        static Delegate cb_setTimeOut_I;
        static Delegate cb_toByteArray;

        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType mark this binding type, so the runtime can tell when a
        /// call is made on a managed subclass instead.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        #region Constructors

        protected ReadKeyOption (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "()V", "")]
        public unsafe ReadKeyOption ()
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "()V";
            // A bound handle means the Java object already exists, so nothing more is created.
            if (Handle != IntPtr.Zero)
                return;
            var reference = _members.InstanceMethods.StartCreateInstance (signature, GetType (), null);
            SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance (signature, this, null);
        }

        /// <summary>
        /// Passes the five ints to Java in the order given, in one (IIIII)V constructor call; no
        /// value is checked here, so any range rules belong to the Java side.
        /// </summary>
        [Register (".ctor", "(IIIII)V", "")]
        public unsafe ReadKeyOption (int p0, int p1, int p2, int p3, int p4)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(IIIII)V";
            if (Handle != IntPtr.Zero)
                return;
            // Primitive ints go into the argument array directly, so unlike string arguments there
            // are no local references to free afterwards.
            JniArgumentValue* args = stackalloc JniArgumentValue [5];
            args [0] = new JniArgumentValue (p0);
            args [1] = new JniArgumentValue (p1);
            args [2] = new JniArgumentValue (p2);
            args [3] = new JniArgumentValue (p3);
            args [4] = new JniArgumentValue (p4);
            var reference = _members.InstanceMethods.StartCreateInstance (signature, GetType (), args);
            SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance (signature, this, args);
        }

        #endregion

        #region EchoLcdMode

        /// <summary>
        /// Builds the delegate on the first request and reuses it afterwards; the Register
        /// attribute on the getter names this method so the runtime can find it.
        /// </summary>
        static Delegate GetGetEchoLcdModeHandler ()
        {
            if (cb_getEchoLcdMode == null)
                cb_getEchoLcdMode = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, int> (n_GetEchoLcdMode));
            return cb_getEchoLcdMode;
        }

        /// <summary>
        /// DoNotTransfer is used because the JNI reference to the Java object belongs to the
        /// calling Java frame, not to the wrapper found here.
        /// </summary>
        static int n_GetEchoLcdMode (IntPtr jnienv, IntPtr native__this)
        {
            return Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).EchoLcdMode;
        }

        static Delegate GetSetEchoLcdMode_IHandler ()
        {
            if (cb_setEchoLcdMode_I == null)
                cb_setEchoLcdMode_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetEchoLcdMode_I));
            return cb_setEchoLcdMode_I;
        }

        static void n_SetEchoLcdMode_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).EchoLcdMode = p0;
        }

        /// <summary>
        /// Both accessors forward straight to Java, so no value is cached in managed memory and
        /// every read is a JNI call.
        /// </summary>
        public virtual unsafe int EchoLcdMode {
            [Register ("getEchoLcdMode", "()I", "GetGetEchoLcdModeHandler")]
            get {
                // Dispatch is virtual on the Java side, so a Java subclass's override of
                // getEchoLcdMode is what runs.
                return _members.InstanceMethods.InvokeVirtualInt32Method ("getEchoLcdMode.()I", this, null);
            }
            [Register ("setEchoLcdMode", "(I)V", "GetSetEchoLcdMode_IHandler")]
            set {
                // The single int goes into a one-slot stack array, which is the form every JNI
                // invoke here expects.
                JniArgumentValue* args = stackalloc JniArgumentValue [1];
                args [0] = new JniArgumentValue (value);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setEchoLcdMode.(I)V", this, args);
            }
        }

        #endregion

        #region EchoLcdStartPosition

        static Delegate GetGetEchoLcdStartPositionHandler ()
        {
            if (cb_getEchoLcdStartPosition == null)
                cb_getEchoLcdStartPosition = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, int> (n_GetEchoLcdStartPosition));
            return cb_getEchoLcdStartPosition;
        }

        static int n_GetEchoLcdStartPosition (IntPtr jnienv, IntPtr native__this)
        {
            return Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).EchoLcdStartPosition;
        }

        static Delegate GetSetEchoLcdStartPosition_IHandler ()
        {
            if (cb_setEchoLcdStartPosition_I == null)
                cb_setEchoLcdStartPosition_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetEchoLcdStartPosition_I));
            return cb_setEchoLcdStartPosition_I;
        }

        static void n_SetEchoLcdStartPosition_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).EchoLcdStartPosition = p0;
        }

        /// <summary>
        /// Same forwarding as EchoLcdMode: get and set call getEchoLcdStartPosition and
        /// setEchoLcdStartPosition on the Java object, and the value is not range-checked here.
        /// </summary>
        public virtual unsafe int EchoLcdStartPosition {
            [Register ("getEchoLcdStartPosition", "()I", "GetGetEchoLcdStartPositionHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualInt32Method ("getEchoLcdStartPosition.()I", this, null);
            }
            [Register ("setEchoLcdStartPosition", "(I)V", "GetSetEchoLcdStartPosition_IHandler")]
            set {
                JniArgumentValue* args = stackalloc JniArgumentValue [1];
                args [0] = new JniArgumentValue (value);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setEchoLcdStartPosition.(I)V", this, args);
            }
        }

        #endregion

        #region KeyReturnCondition

        static Delegate GetGetKeyReturnConditionHandler ()
        {
            if (cb_getKeyReturnCondition == null)
                cb_getKeyReturnCondition = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, int> (n_GetKeyReturnCondition));
            return cb_getKeyReturnCondition;
        }

        static int n_GetKeyReturnCondition (IntPtr jnienv, IntPtr native__this)
        {
            return Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).KeyReturnCondition;
        }

        static Delegate GetSetKeyReturnCondition_IHandler ()
        {
            if (cb_setKeyReturnCondition_I == null)
                cb_setKeyReturnCondition_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetKeyReturnCondition_I));
            return cb_setKeyReturnCondition_I;
        }

        static void n_SetKeyReturnCondition_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            // This is the Java-to-managed setter path: the int from Java is written to the
            // property of the wrapper found for native__this.
            Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).KeyReturnCondition = p0;
        }

        /// <summary>
        /// Forwarding only; which ints are valid return conditions is decided by the Java object,
        /// not here.
        /// </summary>
        public virtual unsafe int KeyReturnCondition {
            [Register ("getKeyReturnCondition", "()I", "GetGetKeyReturnConditionHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualInt32Method ("getKeyReturnCondition.()I", this, null);
            }
            [Register ("setKeyReturnCondition", "(I)V", "GetSetKeyReturnCondition_IHandler")]
            set {
                JniArgumentValue* args = stackalloc JniArgumentValue [1];
                args [0] = new JniArgumentValue (value);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setKeyReturnCondition.(I)V", this, args);
            }
        }

        #endregion

        #region PinMaxExtraDigit

        static Delegate GetGetPinMaxExtraDigitHandler ()
        {
            if (cb_getPinMaxExtraDigit == null)
                cb_getPinMaxExtraDigit = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, int> (n_GetPinMaxExtraDigit));
            return cb_getPinMaxExtraDigit;
        }

        static int n_GetPinMaxExtraDigit (IntPtr jnienv, IntPtr native__this)
        {
            return Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).PinMaxExtraDigit;
        }

        static Delegate GetSetPinMaxExtraDigit_IHandler ()
        {
            if (cb_setPinMaxExtraDigit_I == null)
                cb_setPinMaxExtraDigit_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetPinMaxExtraDigit_I));
            return cb_setPinMaxExtraDigit_I;
        }

        static void n_SetPinMaxExtraDigit_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).PinMaxExtraDigit = p0;
        }

        /// <summary>
        /// The int passes through unchanged in both directions, and managed code applies no limit
        /// to the number of extra digits.
        /// </summary>
        public virtual unsafe int PinMaxExtraDigit {
            [Register ("getPinMaxExtraDigit", "()I", "GetGetPinMaxExtraDigitHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualInt32Method ("getPinMaxExtraDigit.()I", this, null);
            }
            [Register ("setPinMaxExtraDigit", "(I)V", "GetSetPinMaxExtraDigit_IHandler")]
            set {
                JniArgumentValue* args = stackalloc JniArgumentValue [1];
                args [0] = new JniArgumentValue (value);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setPinMaxExtraDigit.(I)V", this, args);
            }
        }

        #endregion

        #region TimeOut

        static Delegate GetGetTimeOutHandler ()
        {
            if (cb_getTimeOut == null)
                cb_getTimeOut = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, int> (n_GetTimeOut));
            return cb_getTimeOut;
        }

        static int n_GetTimeOut (IntPtr jnienv, IntPtr native__this)
        {
            return Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).TimeOut;
        }

        static Delegate GetSetTimeOut_IHandler ()
        {
            if (cb_setTimeOut_I == null)
                cb_setTimeOut_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetTimeOut_I));
            return cb_setTimeOut_I;
        }

        static void n_SetTimeOut_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).TimeOut = p0;
        }

        /// <summary>
        /// The timeout's unit is whatever the Java object uses; this property neither converts nor
        /// checks it.
        /// </summary>
        public virtual unsafe int TimeOut {
            [Register ("getTimeOut", "()I", "GetGetTimeOutHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualInt32Method ("getTimeOut.()I", this, null);
            }
            [Register ("setTimeOut", "(I)V", "GetSetTimeOut_IHandler")]
            set {
                JniArgumentValue* args = stackalloc JniArgumentValue [1];
                args [0] = new JniArgumentValue (value);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setTimeOut.(I)V", this, args);
            }
        }

        #endregion

        #region ToByteArray

        static Delegate GetToByteArrayHandler ()
        {
            if (cb_toByteArray == null)
                cb_toByteArray = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_ToByteArray));
            return cb_toByteArray;
        }

        static IntPtr n_ToByteArray (IntPtr jnienv, IntPtr native__this)
        {
            // For a managed override, the managed byte[] it returns is turned into a new Java byte
            // array, and that reference goes back to the Java caller.
            return JNIEnv.NewArray (Java.Lang.Object.GetObject<ReadKeyOption> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).ToByteArray ());
        }

        /// <summary>
        /// Which option ends up in which byte is decided by the Java toByteArray; this method only
        /// carries the result across.
        /// </summary>
        [Register ("toByteArray", "()[B", "GetToByteArrayHandler")]
        public virtual unsafe byte[] ToByteArray ()
        {
            var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("toByteArray.()[B", this, null);
            // GetArray turns the Java array into a managed byte[]; TransferLocalRef hands it the
            // local reference from the call, so that reference is released there.
            return (byte[]) JNIEnv.GetArray (result.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
        }

        #endregion
    }
}
