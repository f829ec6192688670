using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Ralnono.Smartcard {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='CommunicationErrorException']"
	[global::Android.Runtime.Register ("com/ralnono/smartcard/CommunicationErrorException", DoNotGenerateAcw=true)]
	public class CommunicationErrorException : global::Com.Ralnono.Smartcard.ReaderException {
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/ralnono/smartcard/CommunicationErrorException", typeof (CommunicationErrorException));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected CommunicationErrorException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='CommunicationErrorException']/constructor[@name='CommunicationErrorException' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Throwable']]"
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/Throwable;)V", "")]
		public unsafe CommunicationErrorException (string p0, global::Java.Lang.Throwable p1)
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

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='CommunicationErrorException']/constructor[@name='CommunicationErrorException' and count(parameter)=1 and parameter[1][@type='java.lang.Throwable']]"
		[Register (".ctor", "(Ljava/lang/Throwable;)V", "")]
		public unsafe CommunicationErrorException (global::Java.Lang.Throwable p0)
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

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='CommunicationErrorException']/constructor[@name='CommunicationErrorException' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register (".ctor", "(Ljava/lang/String;)V", "")]
		public unsafe CommunicationErrorException (string p0)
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

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='CommunicationErrorException']/constructor[@name='CommunicationErrorException' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe CommunicationErrorException ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
		static Delegate cb_isCcidError;
#pragma warning disable 0169
		static Delegate GetIsCcidErrorHandler ()
		{
			if (cb_isCcidError == null)
				cb_isCcidError = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsCcidError);
			return cb_isCcidError;
		}

		static bool n_IsCcidError (IntPtr jnienv, IntPtr native__this)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.CommunicationErrorException> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).CcidError;
		}
#pragma warning restore 0169

		static Delegate cb_setCcidError_Z;
#pragma warning disable 0169
		static Delegate GetSetCcidError_ZHandler ()
		{
			if (cb_setCcidError_Z == null)
				cb_setCcidError_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetCcidError_Z);
			return cb_setCcidError_Z;
		}

		static void n_SetCcidError_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.CommunicationErrorException> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).CcidError = p0;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='CommunicationErrorException']/method[@name='isCcidError' and count(parameter)=0]"
		public virtual unsafe bool CcidError {
			[Register ("isCcidError", "()Z", "GetIsCcidErrorHandler")]
			get {
				const string __id = "isCcidError.()Z";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setCcidError", "(Z)V", "GetSetCcidError_ZHandler")]
			set {
				const string __id = "setCcidError.(Z)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}
		static Delegate cb_getCcidErrorCode;
#pragma warning disable 0169
		static Delegate GetGetCcidErrorCodeHandler ()
		{
			if (cb_getCcidErrorCode == null)
				cb_getCcidErrorCode = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_B) n_GetCcidErrorCode);
			return cb_getCcidErrorCode;
		}

		static sbyte n_GetCcidErrorCode (IntPtr jnienv, IntPtr native__this)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.CommunicationErrorException> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).CcidErrorCode;
		}
#pragma warning restore 0169

		static Delegate cb_setCcidErrorCode_B;
#pragma warning disable 0169
		static Delegate GetSetCcidErrorCode_BHandler ()
		{
			if (cb_setCcidErrorCode_B == null)
				cb_setCcidErrorCode_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_V) n_SetCcidErrorCode_B);
			return cb_setCcidErrorCode_B;
		}

		static void n_SetCcidErrorCode_B (IntPtr jnienv, IntPtr native__this, sbyte p0)
		{
			global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.CommunicationErrorException> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).CcidErrorCode = p0;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='CommunicationErrorException']/method[@name='getCcidErrorCode' and count(parameter)=0]"
		public virtual unsafe sbyte CcidErrorCode {
			[Register ("getCcidErrorCode", "()B", "GetGetCcidErrorCodeHandler")]
			get {
				const string __id = "getCcidErrorCode.()B";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualSByteMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setCcidErrorCode", "(B)V", "GetSetCcidErrorCode_BHandler")]
			set {
				const string __id = "setCcidErrorCode.(B)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

	}
}
