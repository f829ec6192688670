using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Ralnono.Smartcard {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='DevicePowerFailureException']"
	[global::Android.Runtime.Register ("com/ralnono/smartcard/DevicePowerFailureException", DoNotGenerateAcw=true)]
	public class DevicePowerFailureException : global::Com.Ralnono.Smartcard.ReaderException {
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/ralnono/smartcard/DevicePowerFailureException", typeof (DevicePowerFailureException));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected DevicePowerFailureException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='DevicePowerFailureException']/constructor[@name='DevicePowerFailureException' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Throwable']]"
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/Throwable;)V", "")]
		public unsafe DevicePowerFailureException (string p0, global::Java.Lang.Throwable p1)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (__p0);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : p1.Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Ljava/lang/Throwable;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Ljava/lang/Throwable;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (__p0);
				GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='DevicePowerFailureException']/constructor[@name='DevicePowerFailureException' and count(parameter)=1 and parameter[1][@type='java.lang.Throwable']]"
		[Register (".ctor", "(Ljava/lang/Throwable;)V", "")]
		public unsafe DevicePowerFailureException (global::Java.Lang.Throwable p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/Throwable;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/Throwable;)V", this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='DevicePowerFailureException']/constructor[@name='DevicePowerFailureException' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register (".ctor", "(Ljava/lang/String;)V", "")]
		public unsafe DevicePowerFailureException (string p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (__p0);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (__p0);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='DevicePowerFailureException']/constructor[@name='DevicePowerFailureException' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe DevicePowerFailureException ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

	}
}
