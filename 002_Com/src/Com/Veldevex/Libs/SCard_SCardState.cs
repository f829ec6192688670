/*
 * Wraps the Java inner class SCard$SCardState, which SCard.SCardStatus receives by handle. It
 * exposes a reader name string, two ints named for state and protocol, and a byte array with a
 * separate length value. Every accessor calls the Java getter or setter each time, so the managed
 * wrapper keeps no copy of these values. Strings and arrays are converted into new Java or managed
 * objects at each crossing. SzReader is a property that pairs two Java methods, while the other
 * values use Get and Set methods; the n_ callbacks let Java reach managed overrides.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Veldevex.Libs {

public partial class SCard : global::Java.Lang.Object {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']"
	[global::Android.Runtime.Register ("com/veldevex/libs/SCard$SCardState", DoNotGenerateAcw=true)]
	public class SCardState : global::Java.Lang.Object {
		/// <summary>
		/// Lookup table for SCard$SCardState; all keys below resolve against this inner class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/veldevex/libs/SCard$SCardState", typeof (SCardState));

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
		/// Wraps an existing Java SCardState, such as one Java passes to an overridden SCardStatus.
		/// </summary>
		protected SCardState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/constructor[@name='SCardState' and count(parameter)=1 and parameter[1][@type='com.veldevex.libs.SCard']]"
		[Register (".ctor", "(Lcom/veldevex/libs/SCard;)V", "")]
		public unsafe SCardState (global::Com.Veldevex.Libs.SCard __self) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The Java constructor takes the enclosing SCard, so the signature is built from the
			// declaring type's JNI name as "(Lcom/veldevex/libs/SCard;)V".
			string __id = "(L" + global::Android.Runtime.JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V";

			// A derived type may already have bound the Java object; returning avoids a second
			// instance.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null __self is sent as a null outer reference.
				__args [0] = new JniArgumentValue ((__self == null) ? IntPtr.Zero : __self.Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (__self);
			}
		}

		/// <summary>
		/// Cached callback for getSzReader, created on first request.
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
		/// Entry for an overridden SzReader getter. The managed string becomes a new Java string
		/// returned as a local reference, and a null string becomes null.
		/// </summary>
		static IntPtr n_GetSzReader (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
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
		/// Entry for an overridden SzReader setter. The Java string is converted without taking
		/// ownership and assigned through the property, so the override's setter runs.
		/// </summary>
		static void n_SetSzReader_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.SzReader = p0;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/method[@name='getSzReader' and count(parameter)=0]"
		public virtual unsafe string? SzReader {
			// Each accessor carries its own Register attribute, which binds the getter and setter
			// to two distinct Java methods, getSzReader and setSzReader. A subclass may therefore
			// override either one.
			[Register ("getSzReader", "()Ljava/lang/String;", "GetGetSzReaderHandler")]
			get {
				const string __id = "getSzReader.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef lets GetString release the Java string's local reference after
				// converting it, so every read produces a new managed string.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setSzReader", "(Ljava/lang/String;)V", "GetSetSzReader_Ljava_lang_String_Handler")]
			set {
				const string __id = "setSzReader.(Ljava/lang/String;)V";
				// NewString makes a local Java string for the call, and a null value becomes null.
				// It is deleted in finally; if the Java object stores the string, it holds its own
				// reference.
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

		static Delegate? cb_getAbyATR;
#pragma warning disable 0169
		static Delegate GetGetAbyATRHandler ()
		{
			if (cb_getAbyATR == null)
				cb_getAbyATR = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAbyATR);
			return cb_getAbyATR;
		}

		/// <summary>
		/// Entry for an overridden GetAbyATR. The managed bytes are copied into a new Java array,
		/// and a null result becomes a null Java array.
		/// </summary>
		static IntPtr n_GetAbyATR (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewArray (__this.GetAbyATR ());
		}
#pragma warning restore 0169

		static Delegate? cb_getnATRlen;
#pragma warning disable 0169
		static Delegate GetGetnATRlenHandler ()
		{
			if (cb_getnATRlen == null)
				cb_getnATRlen = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnATRlen);
			return cb_getnATRlen;
		}

		/// <summary>
		/// Entry for an overridden GetnATRlen; the int returns to Java unchanged.
		/// </summary>
		static int n_GetnATRlen (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnATRlen ();
		}
#pragma warning restore 0169

		static Delegate? cb_getnProtocol;
#pragma warning disable 0169
		static Delegate GetGetnProtocolHandler ()
		{
			if (cb_getnProtocol == null)
				cb_getnProtocol = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnProtocol);
			return cb_getnProtocol;
		}

		/// <summary>
		/// Entry for an overridden GetnProtocol; the int returns to Java unchanged.
		/// </summary>
		static int n_GetnProtocol (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnProtocol ();
		}
#pragma warning restore 0169

		static Delegate? cb_getnState;
#pragma warning disable 0169
		static Delegate GetGetnStateHandler ()
		{
			if (cb_getnState == null)
				cb_getnState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnState);
			return cb_getnState;
		}

		static int n_GetnState (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnState ();
		}
#pragma warning restore 0169

		static Delegate? cb_setAbyATR_arrayB;
#pragma warning disable 0169
		static Delegate GetSetAbyATR_arrayBHandler ()
		{
			if (cb_setAbyATR_arrayB == null)
				cb_setAbyATR_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAbyATR_arrayB);
			return cb_setAbyATR_arrayB;
		}

		/// <summary>
		/// Entry for an overridden SetAbyATR. The bytes are copied in, the override runs, and the
		/// bytes are copied back so the override's in-place edits reach the Java caller's array.
		/// </summary>
		static void n_SetAbyATR_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[]? p0 = (byte[]?) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetAbyATR (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnATRlen_I;
#pragma warning disable 0169
		static Delegate GetSetnATRlen_IHandler ()
		{
			if (cb_setnATRlen_I == null)
				cb_setnATRlen_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnATRlen_I);
			return cb_setnATRlen_I;
		}

		/// <summary>
		/// Entry for an overridden SetnATRlen; the int passes through unchanged.
		/// </summary>
		static void n_SetnATRlen_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnATRlen (p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnProtocol_I;
#pragma warning disable 0169
		static Delegate GetSetnProtocol_IHandler ()
		{
			if (cb_setnProtocol_I == null)
				cb_setnProtocol_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnProtocol_I);
			return cb_setnProtocol_I;
		}

		static void n_SetnProtocol_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnProtocol (p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnState_I;
#pragma warning disable 0169
		static Delegate GetSetnState_IHandler ()
		{
			if (cb_setnState_I == null)
				cb_setnState_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnState_I);
			return cb_setnState_I;
		}

		static void n_SetnState_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardState __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnState (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/method[@name='getAbyATR' and count(parameter)=0]"
		[Register ("getAbyATR", "()[B", "GetGetAbyATRHandler")]
		public virtual unsafe byte[] GetAbyATR ()
		{
			const string __id = "getAbyATR.()[B";
			// Each call fetches a fresh copy of the Java array, so editing it does not change the
			// state object. A null Java array comes back as null.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return (byte[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/method[@name='getnATRlen' and count(parameter)=0]"
		[Register ("getnATRlen", "()I", "GetGetnATRlenHandler")]
		public virtual unsafe int GetnATRlen ()
		{
			const string __id = "getnATRlen.()I";
			// Read from Java each call. This wrapper does not tie it to the length of the array
			// returned by GetAbyATR.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/method[@name='getnProtocol' and count(parameter)=0]"
		[Register ("getnProtocol", "()I", "GetGetnProtocolHandler")]
		public virtual unsafe int GetnProtocol ()
		{
			const string __id = "getnProtocol.()I";
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/method[@name='getnState' and count(parameter)=0]"
		[Register ("getnState", "()I", "GetGetnStateHandler")]
		public virtual unsafe int GetnState ()
		{
			const string __id = "getnState.()I";
			// Read from Java each call, so after SCard.SCardStatus it reflects whatever the Java
			// side stored in this object.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/method[@name='setAbyATR' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("setAbyATR", "([B)V", "GetSetAbyATR_arrayBHandler")]
		public virtual unsafe void SetAbyATR (byte[]? p0)
		{
			const string __id = "setAbyATR.([B)V";
			// NewArray copies p0 into a new Java array, and a null p0 is sent as a null array.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// p0 is synchronized once, after the setter returns, and then the local reference
				// is deleted. Later Java-side changes are read with GetAbyATR, not through p0.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/method[@name='setnATRlen' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnATRlen", "(I)V", "GetSetnATRlen_IHandler")]
		public virtual unsafe void SetnATRlen (int p0)
		{
			const string __id = "setnATRlen.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Stores only the int on the Java object; the array is neither resized nor checked
			// against it here.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/method[@name='setnProtocol' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnProtocol", "(I)V", "GetSetnProtocol_IHandler")]
		public virtual unsafe void SetnProtocol (int p0)
		{
			const string __id = "setnProtocol.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// The int goes to Java unchanged, and the wrapper does not interpret it.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardState']/method[@name='setnState' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnState", "(I)V", "GetSetnState_IHandler")]
		public virtual unsafe void SetnState (int p0)
		{
			const string __id = "setnState.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// The int goes to Java unchanged, and the wrapper does not interpret it.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
}
