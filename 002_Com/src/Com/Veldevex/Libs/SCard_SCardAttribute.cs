/*
 * Wraps the Java inner class SCard$SCardAttribute, exposing an int id, an int length and a byte
 * array; SCard.SCardGetAttrib receives it by handle. Each getter and setter calls the Java
 * accessor of the same name every time, so no value is cached on the managed side. Byte arrays
 * cross the boundary as copies in both directions. The n_ callbacks and handler getters let Java
 * reach managed overrides of these accessors. An instance is built with an SCard because the Java
 * constructor takes the enclosing object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Veldevex.Libs {

public partial class SCard : global::Java.Lang.Object {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardAttribute']"
	[global::Android.Runtime.Register ("com/veldevex/libs/SCard$SCardAttribute", DoNotGenerateAcw=true)]
	public class SCardAttribute : global::Java.Lang.Object {
		/// <summary>
		/// Lookup table for SCard$SCardAttribute, separate from SCard's own. Its keys resolve only
		/// against the inner class, so the '$' in the class name must stay.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/veldevex/libs/SCard$SCardAttribute", typeof (SCardAttribute));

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
		/// Wraps an existing Java SCardAttribute, such as one Java hands to an override; the
		/// transfer argument decides whether the reference is taken over.
		/// </summary>
		protected SCardAttribute (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached callback for getAbyAttr, built on first request.
		/// </summary>
		static Delegate? cb_getAbyAttr;
#pragma warning disable 0169
		static Delegate GetGetAbyAttrHandler ()
		{
			if (cb_getAbyAttr == null)
				cb_getAbyAttr = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAbyAttr);
			return cb_getAbyAttr;
		}

		/// <summary>
		/// Java-to-managed entry for an overridden GetAbyAttr. The managed array it returns is
		/// copied into a new Java array, whose local reference goes back to the Java caller. A null
		/// result becomes a null Java array.
		/// </summary>
		static IntPtr n_GetAbyAttr (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardAttribute __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardAttribute> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewArray (__this.GetAbyAttr ());
		}
#pragma warning restore 0169

		static Delegate? cb_getnAttrId;
#pragma warning disable 0169
		static Delegate GetGetnAttrIdHandler ()
		{
			if (cb_getnAttrId == null)
				cb_getnAttrId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnAttrId);
			return cb_getnAttrId;
		}

		/// <summary>
		/// Entry for an overridden GetnAttrId; the int goes straight back to Java.
		/// </summary>
		static int n_GetnAttrId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardAttribute __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardAttribute> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnAttrId ();
		}
#pragma warning restore 0169

		static Delegate? cb_getnAttrLen;
#pragma warning disable 0169
		static Delegate GetGetnAttrLenHandler ()
		{
			if (cb_getnAttrLen == null)
				cb_getnAttrLen = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetnAttrLen);
			return cb_getnAttrLen;
		}

		/// <summary>
		/// Entry for an overridden GetnAttrLen; the int is returned as the override produced it.
		/// </summary>
		static int n_GetnAttrLen (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Veldevex.Libs.SCard.SCardAttribute __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardAttribute> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetnAttrLen ();
		}
#pragma warning restore 0169

		static Delegate? cb_setAbyAttr_arrayB;
#pragma warning disable 0169
		static Delegate GetSetAbyAttr_arrayBHandler ()
		{
			if (cb_setAbyAttr_arrayB == null)
				cb_setAbyAttr_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAbyAttr_arrayB);
			return cb_setAbyAttr_arrayB;
		}

		/// <summary>
		/// Entry for an overridden SetAbyAttr. The Java array is copied into a managed array and
		/// the override runs. The bytes are then copied back, so in-place changes the override made
		/// reach the Java caller's array.
		/// </summary>
		static void n_SetAbyAttr_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardAttribute __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardAttribute> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[]? p0 = (byte[]?) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetAbyAttr (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnAttrId_I;
#pragma warning disable 0169
		static Delegate GetSetnAttrId_IHandler ()
		{
			if (cb_setnAttrId_I == null)
				cb_setnAttrId_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnAttrId_I);
			return cb_setnAttrId_I;
		}

		static void n_SetnAttrId_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardAttribute __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardAttribute> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnAttrId (p0);
		}
#pragma warning restore 0169

		static Delegate? cb_setnAttrLen_I;
#pragma warning disable 0169
		static Delegate GetSetnAttrLen_IHandler ()
		{
			if (cb_setnAttrLen_I == null)
				cb_setnAttrLen_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetnAttrLen_I);
			return cb_setnAttrLen_I;
		}

		static void n_SetnAttrLen_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Veldevex.Libs.SCard.SCardAttribute __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardAttribute> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetnAttrLen (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardAttribute']/constructor[@name='SCardAttribute' and count(parameter)=1 and parameter[1][@type='com.veldevex.libs.SCard']]"
		[Register (".ctor", "(Lcom/veldevex/libs/SCard;)V", "")]
		public unsafe SCardAttribute (global::Com.Veldevex.Libs.SCard __self) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The Java constructor takes the enclosing SCard as its only parameter. The signature
			// is therefore built from the declaring type's JNI name, giving
			// "(Lcom/veldevex/libs/SCard;)V" for this class.
			string __id = "(L" + global::Android.Runtime.JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V";

			// A derived type may already have bound a Java object, so returning here avoids
			// creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null __self is passed as a null outer reference, and the Java constructor
				// decides what to do with it.
				__args [0] = new JniArgumentValue ((__self == null) ? IntPtr.Zero : __self.Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps __self reachable until the Java constructor has returned.
				global::System.GC.KeepAlive (__self);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardAttribute']/method[@name='getAbyAttr' and count(parameter)=0]"
		[Register ("getAbyAttr", "()[B", "GetGetAbyAttrHandler")]
		public virtual unsafe byte[] GetAbyAttr ()
		{
			const string __id = "getAbyAttr.()[B";
			// Each call fetches a fresh copy of the Java array, so changing the returned bytes
			// does not change the attribute; write them back with SetAbyAttr. A null Java array
			// comes back as null despite the non-nullable return type.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return (byte[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardAttribute']/method[@name='getnAttrId' and count(parameter)=0]"
		[Register ("getnAttrId", "()I", "GetGetnAttrIdHandler")]
		public virtual unsafe int GetnAttrId ()
		{
			const string __id = "getnAttrId.()I";
			// Read from Java on every call; nothing is cached.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardAttribute']/method[@name='getnAttrLen' and count(parameter)=0]"
		[Register ("getnAttrLen", "()I", "GetGetnAttrLenHandler")]
		public virtual unsafe int GetnAttrLen ()
		{
			const string __id = "getnAttrLen.()I";
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardAttribute']/method[@name='setAbyAttr' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("setAbyAttr", "([B)V", "GetSetAbyAttr_arrayBHandler")]
		public virtual unsafe void SetAbyAttr (byte[]? p0)
		{
			const string __id = "setAbyAttr.([B)V";
			// NewArray copies p0 into a new Java array for the call, and a null p0 is sent as a
			// null array.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// After the setter returns, the Java array is copied back into p0 once and its
				// local reference is deleted. Later changes on the Java side are not mirrored into
				// p0, so read the bytes back with GetAbyAttr.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardAttribute']/method[@name='setnAttrId' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnAttrId", "(I)V", "GetSetnAttrId_IHandler")]
		public virtual unsafe void SetnAttrId (int p0)
		{
			const string __id = "setnAttrId.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard.SCardAttribute']/method[@name='setnAttrLen' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setnAttrLen", "(I)V", "GetSetnAttrLen_IHandler")]
		public virtual unsafe void SetnAttrLen (int p0)
		{
			const string __id = "setnAttrLen.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Only the Java int changes here; the byte array is neither resized nor checked
			// against it.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
}
