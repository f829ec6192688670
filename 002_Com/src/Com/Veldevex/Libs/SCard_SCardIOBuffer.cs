/*
 * Wraps the Java inner class SCard$SCardIOBuffer, which exposes two byte arrays and three int
 * values, and is passed by handle to SCard.SCardControl and SCard.SCardTransmit. Each accessor
 * calls the matching Java getter or setter every time, so the Java object is the only holder of
 * these values. Byte arrays cross the boundary as copies, so an array given to a setter is not
 * updated by a later Transmit or Control call; the getters must be used to read what the Java
 * object holds afterwards. The n_ callbacks let Java reach managed overrides of each accessor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Veldevex.Libs {

public partial class SCard : global::Java.Lang.Object {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']"
	[global::Android.Runtime.Register ("com/veldevex/libs/SCard$SCardIOBuffer", DoNotGenerateAcw=true)]
	public class SCardIOBuffer : global::Java.Lang.Object {
		/// <summary>
		/// Lookup table for SCard$SCardIOBuffer; every accessor key below resolves against this
		/// inner class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/veldevex/libs/SCard$SCardIOBuffer", typeof (SCardIOBuffer));

		/// <summary>
		/// JNI class handle for the inner class, taken from _members and hiding the base member of
		/// the same name.
		/// </summary>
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
		/// Wraps a Java SCardIOBuffer that already exists, such as one passed into an SCard
		/// override; transfer decides whether the reference is taken over.
		/// </summary>
		protected SCardIOBuffer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached callback for getAbyInBuffer, created on first request and reused afterwards.
		/// </summary>
		static Delegate? cb_getAbyInBuffer;
#pragma warning disable 0169
		static Delegate GetGetAbyInBufferHandler ()
		{
			if (cb_getAbyInBuffer == null)
				cb_getAbyInBuffer = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAbyInBuffer);
			return cb_getAbyInBuffer;
		}

		/// <summary>
		/// Entry for an overridden GetAbyInBuffer. The managed bytes are copied into a new Java
		/// array that is returned as a local reference, and a null result becomes a null Java
		/// array.
		/// </summary>
		static IntPtr n_GetAbyInBuffer (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewArray (__this.GetAbyInBuffer ());
		}
#pragma warning restore 0169

		static Delegate? cb_getAbyOutBuffer;
#pragma warning disable 0169
		static Delegate GetGetAbyOutBufferHandler ()
		{
			if (cb_getAbyOutBuffer == null)
				cb_getAbyOutBuffer = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAbyOutBuffer);
			return cb_getAbyOutBuffer;
		}

		/// <summary>
		/// Entry for an overridden GetAbyOutBuffer; it converts the result the same way, with null
		/// mapping to null.
		/// </summary>
		static IntPtr n_GetAbyOutBuffer (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewArray (__this.GetAbyOutBuffer ());
		}
#pragma warning restore 0169

		static Delegate? cb_getnBytesReturned;
#pragma warning disable 0169
		static Delegate GetGetnBytesReturnedHandler ()
		{
			if (cb_getnBytesReturned == null)
				cb_getnBytesReturned = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnBytesReturned);
			return cb_getnBytesReturned;
		}

		/// <summary>
		/// Entry for an overridden GetnBytesReturned; the int goes straight back to Java.
		/// </summary>
		static int n_GetnBytesReturned (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnBytesReturned ();
		}
#pragma warning restore 0169

		static Delegate? cb_getnInBufferSize;
#pragma warning disable 0169
		static Delegate GetGetnInBufferSizeHandler ()
		{
			if (cb_getnInBufferSize == null)
				cb_getnInBufferSize = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnInBufferSize);
			return cb_getnInBufferSize;
		}

		/// <summary>
		/// Entry for an overridden GetnInBufferSize; no conversion is needed for the int.
		/// </summary>
		static int n_GetnInBufferSize (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnInBufferSize ();
		}
#pragma warning restore 0169

		static Delegate? cb_getnOutBufferSize;
#pragma warning disable 0169
		static Delegate GetGetnOutBufferSizeHandler ()
		{
			if (cb_getnOutBufferSize == null)
				cb_getnOutBufferSize = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnOutBufferSize);
			return cb_getnOutBufferSize;
		}

		static int n_GetnOutBufferSize (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnOutBufferSize ();
		}
#pragma warning restore 0169

		static Delegate? cb_setAbyInBuffer_arrayB;
#pragma warning disable 0169
		static Delegate GetSetAbyInBuffer_arrayBHandler ()
		{
			if (cb_setAbyInBuffer_arrayB == null)
				cb_setAbyInBuffer_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAbyInBuffer_arrayB);
			return cb_setAbyInBuffer_arrayB;
		}

		/// <summary>
		/// Entry for an overridden SetAbyInBuffer. The Java array is copied into a managed array
		/// and the override runs. The bytes are then copied back, so in-place edits by the override
		/// reach the Java caller's array.
		/// </summary>
		static void n_SetAbyInBuffer_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[]? p0 = (byte[]?) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetAbyInBuffer (p0);
			// The copy-back runs only for a non-null array, because a null Java argument reaches
			// the override as null.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setAbyOutBuffer_arrayB;
#pragma warning disable 0169
		static Delegate GetSetAbyOutBuffer_arrayBHandler ()
		{
			if (cb_setAbyOutBuffer_arrayB == null)
				cb_setAbyOutBuffer_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAbyOutBuffer_arrayB);
			return cb_setAbyOutBuffer_arrayB;
		}

		/// <summary>
		/// Entry for an overridden SetAbyOutBuffer, with the same copy-in, call, copy-back
		/// sequence.
		/// </summary>
		static void n_SetAbyOutBuffer_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[]? p0 = (byte[]?) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetAbyOutBuffer (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnBytesReturned_I;
#pragma warning disable 0169
		static Delegate GetSetnBytesReturned_IHandler ()
		{
			if (cb_setnBytesReturned_I == null)
				cb_setnBytesReturned_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnBytesReturned_I);
			return cb_setnBytesReturned_I;
		}

		/// <summary>
		/// Entry for an overridden SetnBytesReturned; the int passes through unchanged.
		/// </summary>
		static void n_SetnBytesReturned_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnBytesReturned (p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnInBufferSize_I;
#pragma warning disable 0169
		static Delegate GetSetnInBufferSize_IHandler ()
		{
			if (cb_setnInBufferSize_I == null)
				cb_setnInBufferSize_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnInBufferSize_I);
			return cb_setnInBufferSize_I;
		}

		static void n_SetnInBufferSize_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnInBufferSize (p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnOutBufferSize_I;
#pragma warning disable 0169
		static Delegate GetSetnOutBufferSize_IHandler ()
		{
			if (cb_setnOutBufferSize_I == null)
				cb_setnOutBufferSize_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnOutBufferSize_I);
			return cb_setnOutBufferSize_I;
		}

		static void n_SetnOutBufferSize_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardIOBuffer __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnOutBufferSize (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/constructor[@name='SCardIOBuffer' and count(parameter)=1 and parameter[1][@type='com.veldevex.libs.SCard']]"
		[Register (".ctor", "(Lcom/veldevex/libs/SCard;)V", "")]
		public unsafe SCardIOBuffer (global::Com.Veldevex.Libs.SCard __self) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The Java constructor takes the enclosing SCard, so the signature is built from the
			// declaring type's JNI name as "(Lcom/veldevex/libs/SCard;)V".
			string __id = "(L" + global::Android.Runtime.JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V";

			// Skips creation when a derived type has already bound a Java object, so only one Java
			// instance exists per wrapper.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null __self is sent as a null outer reference, and the Java constructor
				// decides what follows.
				__args [0] = new JniArgumentValue ((__self == null) ? IntPtr.Zero : __self.Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps __self reachable until the Java constructor has returned.
				global::System.GC.KeepAlive (__self);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='getAbyInBuffer' and count(parameter)=0]"
		[Register ("getAbyInBuffer", "()[B", "GetGetAbyInBufferHandler")]
		public virtual unsafe byte[] GetAbyInBuffer ()
		{
			const string __id = "getAbyInBuffer.()[B";
			// Each call returns a fresh managed copy; for example, a 5-byte Java array gives a new
			// 5-byte managed array every time. Edits to that copy stay local until it is passed to
			// SetAbyInBuffer.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return (byte[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='getAbyOutBuffer' and count(parameter)=0]"
		[Register ("getAbyOutBuffer", "()[B", "GetGetAbyOutBufferHandler")]
		public virtual unsafe byte[] GetAbyOutBuffer ()
		{
			const string __id = "getAbyOutBuffer.()[B";
			// Read here to see what the Java side left in the buffer after a Transmit or Control
			// call. The array passed earlier to SetAbyOutBuffer is a separate copy and does not
			// change. A null Java array comes back as null.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return (byte[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='getnBytesReturned' and count(parameter)=0]"
		[Register ("getnBytesReturned", "()I", "GetGetnBytesReturnedHandler")]
		public virtual unsafe int GetnBytesReturned ()
		{
			const string __id = "getnBytesReturned.()I";
			// Read from Java on every call; this wrapper does not check the value against either
			// array's length.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='getnInBufferSize' and count(parameter)=0]"
		[Register ("getnInBufferSize", "()I", "GetGetnInBufferSizeHandler")]
		public virtual unsafe int GetnInBufferSize ()
		{
			const string __id = "getnInBufferSize.()I";
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='getnOutBufferSize' and count(parameter)=0]"
		[Register ("getnOutBufferSize", "()I", "GetGetnOutBufferSizeHandler")]
		public virtual unsafe int GetnOutBufferSize ()
		{
			const string __id = "getnOutBufferSize.()I";
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='setAbyInBuffer' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("setAbyInBuffer", "([B)V", "GetSetAbyInBuffer_arrayBHandler")]
		public virtual unsafe void SetAbyInBuffer (byte[]? p0)
		{
			const string __id = "setAbyInBuffer.([B)V";
			// NewArray copies p0 into a new Java array, and a null p0 is sent as a null array.
			// This wrapper does not update nInBufferSize to match the new length.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The Java array is copied back into p0 once, right after the setter returns, and
				// then its local reference is deleted. Later changes on the Java side do not reach
				// p0.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='setAbyOutBuffer' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("setAbyOutBuffer", "([B)V", "GetSetAbyOutBuffer_arrayBHandler")]
		public virtual unsafe void SetAbyOutBuffer (byte[]? p0)
		{
			const string __id = "setAbyOutBuffer.([B)V";
			// Copies p0 into a new Java array for the call; nOutBufferSize is not adjusted here.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// p0 is synchronized only at this point; read later contents with GetAbyOutBuffer.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='setnBytesReturned' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnBytesReturned", "(I)V", "GetSetnBytesReturned_IHandler")]
		public virtual unsafe void SetnBytesReturned (int p0)
		{
			const string __id = "setnBytesReturned.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Sets only the Java int, and the out array is left as it is.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='setnInBufferSize' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnInBufferSize", "(I)V", "GetSetnInBufferSize_IHandler")]
		public virtual unsafe void SetnInBufferSize (int p0)
		{
			const string __id = "setnInBufferSize.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Only the Java int changes; the in array is neither resized nor checked against the
			// value here.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardIOBuffer']/method[@name='setnOutBufferSize' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnOutBufferSize", "(I)V", "GetSetnOutBufferSize_IHandler")]
		public virtual unsafe void SetnOutBufferSize (int p0)
		{
			const string __id = "setnOutBufferSize.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Only the Java int changes; the out array is neither resized nor checked against the
			// value here.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
}
