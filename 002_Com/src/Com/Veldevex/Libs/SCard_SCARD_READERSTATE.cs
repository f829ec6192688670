/*
 * Wraps the Java inner class SCard$SCARD_READERSTATE. Arrays of these are passed to
 * SCard.SCardGetStatusChange as a Java array of references to the same objects, so values Java
 * stores in an element are read back through that element's getters. Each element exposes a reader
 * name, two ints named for current and event state, a byte array with a separate length value, and
 * a second byte array. Every accessor calls the Java method each time and caches nothing, and byte
 * arrays and strings are copied at each crossing. The n_ callbacks let Java reach managed
 * overrides.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Veldevex.Libs {

public partial class SCard : global::Java.Lang.Object {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']"
	[global::Android.Runtime.Register ("com/veldevex/libs/SCard$SCARD_READERSTATE", DoNotGenerateAcw=true)]
	public class SCARD_READERSTATE : global::Java.Lang.Object {
		/// <summary>
		/// Lookup table for SCard$SCARD_READERSTATE; the keys below resolve only against this inner
		/// class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/veldevex/libs/SCard$SCARD_READERSTATE", typeof (SCARD_READERSTATE));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java element, such as the ones the runtime creates when it converts a
		/// Java array for an overridden SCardGetStatusChange.
		/// </summary>
		protected SCARD_READERSTATE (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/constructor[@name='SCARD_READERSTATE' and count(parameter)=1 and parameter[1][@type='com.veldevex.libs.SCard']]"
		[Register (".ctor", "(Lcom/veldevex/libs/SCard;)V", "")]
		public unsafe SCARD_READERSTATE (global::Com.Veldevex.Libs.SCard __self) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The Java constructor takes the enclosing SCard, so the signature is built from the
			// declaring type's JNI name as "(Lcom/veldevex/libs/SCard;)V".
			string __id = "(L" + global::Android.Runtime.JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V";

			// Skips creation when a derived type has already bound a Java object.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null __self is sent as a null outer reference, and the Java constructor
				// decides what happens then.
				__args [0] = new JniArgumentValue ((__self == null) ? IntPtr.Zero : __self.Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps __self reachable until the Java constructor has returned.
				global::System.GC.KeepAlive (__self);
			}
		}

		/// <summary>
		/// Cached callback for getSzReader. It is separate from SCardState's field of the same
		/// name, because each nested class has its own static members.
		/// </summary>
		static Delegate? cb_getSzReader;
#pragma warning disable 0169
		static Delegate GetGetSzReaderHandler ()
		{
			if (cb_getSzReader == null)
				cb_getSzReader = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSzReader);
			return cb_getSzReader;
		}

		/// <summary>
		/// Entry for an overridden SzReader getter; a null managed string becomes a null Java
		/// string.
		/// </summary>
		static IntPtr n_GetSzReader (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.SzReader);
		}
#pragma warning restore 0169

		static Delegate? cb_setSzReader_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetSzReader_Ljava_lang_String_Handler ()
		{
			if (cb_setSzReader_Ljava_lang_String_ == null)
				cb_setSzReader_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSzReader_Ljava_lang_String_);
			return cb_setSzReader_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry for an overridden SzReader setter. The string is converted without taking
		/// ownership and assigned through the property, so the override runs.
		/// </summary>
		static void n_SetSzReader_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.SzReader = p0;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='getSzReader' and count(parameter)=0]"
		public virtual unsafe string? SzReader {
			// The getter and setter are registered separately against getSzReader and setSzReader.
			[Register ("getSzReader", "()Ljava/lang/String;", "GetGetSzReaderHandler")]
			get {
				const string __id = "getSzReader.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString takes over and releases the returned local reference, so each read
				// yields a new managed string.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setSzReader", "(Ljava/lang/String;)V", "GetSetSzReader_Ljava_lang_String_Handler")]
			set {
				const string __id = "setSzReader.(Ljava/lang/String;)V";
				// The temporary Java string is deleted in finally, and a null value is sent as
				// null.
				IntPtr native_p0 = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_p0);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		static Delegate? cb_getPvUserData;
#pragma warning disable 0169
		static Delegate GetGetPvUserDataHandler ()
		{
			if (cb_getPvUserData == null)
				cb_getPvUserData = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetPvUserData);
			return cb_getPvUserData;
		}

		/// <summary>
		/// Entry for an overridden GetPvUserData. The managed bytes are copied into a new Java
		/// array, with null mapping to null.
		/// </summary>
		static IntPtr n_GetPvUserData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewArray (__this.GetPvUserData ());
		}
#pragma warning restore 0169

		static Delegate? cb_getabyAtr;
#pragma warning disable 0169
		static Delegate GetGetabyAtrHandler ()
		{
			if (cb_getabyAtr == null)
				cb_getabyAtr = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetabyAtr);
			return cb_getabyAtr;
		}

		/// <summary>
		/// Entry for an overridden GetabyAtr, converted the same way.
		/// </summary>
		static IntPtr n_GetabyAtr (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewArray (__this.GetabyAtr ());
		}
#pragma warning restore 0169

		static Delegate? cb_getnAtr;
#pragma warning disable 0169
		static Delegate GetGetnAtrHandler ()
		{
			if (cb_getnAtr == null)
				cb_getnAtr = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnAtr);
			return cb_getnAtr;
		}

		/// <summary>
		/// Entry for an overridden GetnAtr; the int returns unchanged.
		/// </summary>
		static int n_GetnAtr (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnAtr ();
		}
#pragma warning restore 0169

		static Delegate? cb_getnCurrentState;
#pragma warning disable 0169
		static Delegate GetGetnCurrentStateHandler ()
		{
			if (cb_getnCurrentState == null)
				cb_getnCurrentState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnCurrentState);
			return cb_getnCurrentState;
		}

		/// <summary>
		/// Entry for an overridden GetnCurrentState; the int returns unchanged.
		/// </summary>
		static int n_GetnCurrentState (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnCurrentState ();
		}
#pragma warning restore 0169

		static Delegate? cb_getnEventState;
#pragma warning disable 0169
		static Delegate GetGetnEventStateHandler ()
		{
			if (cb_getnEventState == null)
				cb_getnEventState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnEventState);
			return cb_getnEventState;
		}

		/// <summary>
		/// Entry for an overridden GetnEventState; the int returns unchanged.
		/// </summary>
		static int n_GetnEventState (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnEventState ();
		}
#pragma warning restore 0169

		static Delegate? cb_setPvUserData_arrayB;
#pragma warning disable 0169
		static Delegate GetSetPvUserData_arrayBHandler ()
		{
			if (cb_setPvUserData_arrayB == null)
				cb_setPvUserData_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPvUserData_arrayB);
			return cb_setPvUserData_arrayB;
		}

		/// <summary>
		/// Entry for an overridden SetPvUserData. The bytes are copied in, the override runs, and
		/// the bytes are copied back so in-place edits reach the Java caller's array.
		/// </summary>
		static void n_SetPvUserData_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[]? p0 = (byte[]?) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetPvUserData (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnAtr_I;
#pragma warning disable 0169
		static Delegate GetSetnAtr_IHandler ()
		{
			if (cb_setnAtr_I == null)
				cb_setnAtr_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnAtr_I);
			return cb_setnAtr_I;
		}

		/// <summary>
		/// Entry for an overridden SetnAtr; the int passes through unchanged.
		/// </summary>
		static void n_SetnAtr_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnAtr (p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnCurrentState_I;
#pragma warning disable 0169
		static Delegate GetSetnCurrentState_IHandler ()
		{
			if (cb_setnCurrentState_I == null)
				cb_setnCurrentState_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnCurrentState_I);
			return cb_setnCurrentState_I;
		}

		static void n_SetnCurrentState_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnCurrentState (p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnEventState_I;
#pragma warning disable 0169
		static Delegate GetSetnEventState_IHandler ()
		{
			if (cb_setnEventState_I == null)
				cb_setnEventState_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnEventState_I);
			return cb_setnEventState_I;
		}

		static void n_SetnEventState_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnEventState (p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setsbyAtr_arrayB;
#pragma warning disable 0169
		static Delegate GetSetsbyAtr_arrayBHandler ()
		{
			if (cb_setsbyAtr_arrayB == null)
				cb_setsbyAtr_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetsbyAtr_arrayB);
			return cb_setsbyAtr_arrayB;
		}

		/// <summary>
		/// Entry for an overridden SetsbyAtr. It is registered under the Java name setsbyAtr, so it
		/// is what runs when Java calls setsbyAtr on an object whose managed type overrides it.
		/// </summary>
		static void n_SetsbyAtr_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[]? p0 = (byte[]?) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetsbyAtr (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='getPvUserData' and count(parameter)=0]"
		[Register ("getPvUserData", "()[B", "GetGetPvUserDataHandler")]
		public virtual unsafe byte[] GetPvUserData ()
		{
			const string __id = "getPvUserData.()[B";
			// Each call returns a fresh managed copy, so edits to it stay local until passed to
			// SetPvUserData. A null Java array comes back as null.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return (byte[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='getabyAtr' and count(parameter)=0]"
		[Register ("getabyAtr", "()[B", "GetGetabyAtrHandler")]
		public virtual unsafe byte[] GetabyAtr ()
		{
			const string __id = "getabyAtr.()[B";
			// Reads through the Java method getabyAtr, while the setter in this class is
			// SetsbyAtr, bound to setsbyAtr. Each call returns a fresh copy.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return (byte[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='getnAtr' and count(parameter)=0]"
		[Register ("getnAtr", "()I", "GetGetnAtrHandler")]
		public virtual unsafe int GetnAtr ()
		{
			const string __id = "getnAtr.()I";
			// Read from Java each call; this wrapper does not check it against the array returned
			// by GetabyAtr.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='getnCurrentState' and count(parameter)=0]"
		[Register ("getnCurrentState", "()I", "GetGetnCurrentStateHandler")]
		public virtual unsafe int GetnCurrentState ()
		{
			const string __id = "getnCurrentState.()I";
			// Read from Java each call. After SCard.SCardGetStatusChange, it reflects whatever the
			// Java side stored in this element.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='getnEventState' and count(parameter)=0]"
		[Register ("getnEventState", "()I", "GetGetnEventStateHandler")]
		public virtual unsafe int GetnEventState ()
		{
			const string __id = "getnEventState.()I";
			// Also read from Java each call. Because the status-change array carries references,
			// this shows the value set on this element during that call.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='setPvUserData' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("setPvUserData", "([B)V", "GetSetPvUserData_arrayBHandler")]
		public virtual unsafe void SetPvUserData (byte[]? p0)
		{
			const string __id = "setPvUserData.([B)V";
			// NewArray copies p0 into a new Java array for the call, and a null p0 is sent as a
			// null array.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// p0 is synchronized once, after the setter returns, and the local reference is
				// then deleted; read later contents with GetPvUserData.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='setnAtr' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnAtr", "(I)V", "GetSetnAtr_IHandler")]
		public virtual unsafe void SetnAtr (int p0)
		{
			const string __id = "setnAtr.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Stores only the int on the Java object; no array is resized or checked here.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='setnCurrentState' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnCurrentState", "(I)V", "GetSetnCurrentState_IHandler")]
		public virtual unsafe void SetnCurrentState (int p0)
		{
			const string __id = "setnCurrentState.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// The Java object holds this value. Since SCard.SCardGetStatusChange passes elements
			// by reference, the Java call sees whatever was set here before it ran.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='setnEventState' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnEventState", "(I)V", "GetSetnEventState_IHandler")]
		public virtual unsafe void SetnEventState (int p0)
		{
			const string __id = "setnEventState.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// The int is stored on the Java object unchanged. After a status-change call, read it
			// back with GetnEventState, because this wrapper keeps no copy.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCARD_READERSTATE']/method[@name='setsbyAtr' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("setsbyAtr", "([B)V", "GetSetsbyAtr_arrayBHandler")]
		public virtual unsafe void SetsbyAtr (byte[]? p0)
		{
			const string __id = "setsbyAtr.([B)V";
			// Copies p0 into a new Java array and passes it to the Java method setsbyAtr; a null
			// p0 is sent as a null array.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The Java array is copied back into p0 once and its local reference is deleted.
				// Later contents on the Java side are read with GetabyAtr.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
}
