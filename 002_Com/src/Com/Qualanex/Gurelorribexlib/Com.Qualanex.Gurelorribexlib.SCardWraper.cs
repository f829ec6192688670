/*
 * Exposes the Java class SCardWraper to managed code and lets managed subclasses override its
 * methods. Each public virtual method packs its arguments into JNI values. It then calls the Java
 * method of the same name through the shared _members table. Afterwards it frees the local
 * references it made and keeps argument peers alive until the call returns. Each method also has a
 * static n_ callback, which the runtime gets from a Get…Handler method. The callback turns Java
 * arguments back into managed objects, so a Java caller reaches the managed override.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Qualanex.Gurelorribexlib {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.qualanex.gurelorribexlib']/class[@name='SCardWraper']"
	[global::Android.Runtime.Register ("com/qualanex/gurelorribexlib/SCardWraper", DoNotGenerateAcw=true)]
	public class SCardWraper : global::Java.Lang.Object {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.qualanex.gurelorribexlib']/class[@name='SCardWraper']/method[@name='IsConectedCard' and count(parameter)=2 and parameter[1][@type='com.veldevex.libs.SCard'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("IsConectedCard", "(Lcom/veldevex/libs/SCard;Ljava/lang/String;)J", "GetIsConectedCard_Lcom_veldevex_libs_SCard_Ljava_lang_String_Handler")]
		public virtual unsafe long IsConectedCard (global::Com.Veldevex.Libs.SCard? card, string? readerName)
		{
			// The reader name becomes a new JNI local string. The finally block frees it, so
			// repeated calls don't fill the JNI local reference table.
			var native_readerName = global::Android.Runtime.JNIEnv.NewString (readerName);
			try {
				// Arguments sit in a stack buffer in the order of the JNI signature: card
				// reference first, then reader name.
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				// A null card is passed as a null Java reference rather than being rejected here.
				__args [0] = new global::Java.Interop.JniArgumentValue ((card == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) card).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_readerName);
				// The key joins the method name and its JNI signature; the trailing J is a Java
				// long, returned as a C# long unchanged.
				return _members.InstanceMethods.InvokeVirtualInt64Method ("IsConectedCard.(Lcom/veldevex/libs/SCard;Ljava/lang/String;)J", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_readerName);
				// KeepAlive stops the collector from finalizing card, and releasing its Java
				// handle, while the Java call still uses it.
				global::System.GC.KeepAlive (card);
			}
		}

		/// <summary>
		/// Filled on first request, so every registration reuses one delegate instance.
		/// </summary>
		static global::System.Delegate? cb_IsConectedCard_Lcom_veldevex_libs_SCard_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// The runtime finds this by the name in the Register attribute. The cast picks the marshal
		/// shape with two references in and a long out.
		/// </summary>
		static global::System.Delegate GetIsConectedCard_Lcom_veldevex_libs_SCard_Ljava_lang_String_Handler ()
		{
			if (cb_IsConectedCard_Lcom_veldevex_libs_SCard_Ljava_lang_String_ is null)
				cb_IsConectedCard_Lcom_veldevex_libs_SCard_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_J) n_IsConectedCard_Lcom_veldevex_libs_SCard_Ljava_lang_String_);
			return cb_IsConectedCard_Lcom_veldevex_libs_SCard_Ljava_lang_String_;
		}

		/// <summary>
		/// Runs when Java calls IsConectedCard on an instance. Handles are only borrowed
		/// (DoNotTransfer) and wrapped as managed objects. The call goes through the virtual
		/// method, so a managed override runs.
		/// </summary>
		static long n_IsConectedCard_Lcom_veldevex_libs_SCard_Ljava_lang_String_ (nint jnienv, nint native__this, nint native_card, nint native_readerName)
		{
			global::Com.Qualanex.Gurelorribexlib.SCardWraper __this = global::Java.Lang.Object.GetObject<global::Com.Qualanex.Gurelorribexlib.SCardWraper> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Veldevex.Libs.SCard? card = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (native_card, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string? readerName = global::Android.Runtime.JNIEnv.GetString (native_readerName, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			long __ret = __this.IsConectedCard (card, readerName);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.qualanex.gurelorribexlib']/class[@name='SCardWraper']/method[@name='ListReaders' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.veldevex.libs.SCard']]"
		[global::Android.Runtime.Register ("ListReaders", "(Landroid/content/Context;Lcom/veldevex/libs/SCard;)Ljava/util/ArrayList;", "GetListReaders_Landroid_content_Context_Lcom_veldevex_libs_SCard_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<string>? ListReaders (global::Android.Content.Context? context, global::Com.Veldevex.Libs.SCard? card)
		{
			// No argument needs converting here, so the finally block only keeps the peers alive.
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue ((context == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((card == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) card).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("ListReaders.(Landroid/content/Context;Lcom/veldevex/libs/SCard;)Ljava/util/ArrayList;", this, __args);
				// TransferLocalRef hands the returned ArrayList's local reference to the JavaList
				// wrapper, which then owns it.
				return global::Android.Runtime.JavaList<string>.FromJniHandle (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (card);
			}
		}

		static global::System.Delegate? cb_ListReaders_Landroid_content_Context_Lcom_veldevex_libs_SCard_;
#pragma warning disable 0169
		static global::System.Delegate GetListReaders_Landroid_content_Context_Lcom_veldevex_libs_SCard_Handler ()
		{
			if (cb_ListReaders_Landroid_content_Context_Lcom_veldevex_libs_SCard_ is null)
				cb_ListReaders_Landroid_content_Context_Lcom_veldevex_libs_SCard_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_ListReaders_Landroid_content_Context_Lcom_veldevex_libs_SCard_);
			return cb_ListReaders_Landroid_content_Context_Lcom_veldevex_libs_SCard_;
		}

		static nint n_ListReaders_Landroid_content_Context_Lcom_veldevex_libs_SCard_ (nint jnienv, nint native__this, nint native_context, nint native_card)
		{
			global::Com.Qualanex.Gurelorribexlib.SCardWraper __this = global::Java.Lang.Object.GetObject<global::Com.Qualanex.Gurelorribexlib.SCardWraper> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Content.Context? context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Veldevex.Libs.SCard? card = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (native_card, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The managed result becomes a Java list handle, returned as a local reference to the
			// Java caller.
			var __ret = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.ListReaders (context, card));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.qualanex.gurelorribexlib']/class[@name='SCardWraper']/method[@name='TransmitJson' and count(parameter)=3 and parameter[1][@type='com.veldevex.libs.SCard'] and parameter[2][@type='byte[]'] and parameter[3][@type='int']]"
		[global::Android.Runtime.Register ("TransmitJson", "(Lcom/veldevex/libs/SCard;[BI)Ljava/lang/String;", "GetTransmitJson_Lcom_veldevex_libs_SCard_arrayBIHandler")]
		public virtual unsafe string? TransmitJson (global::Com.Veldevex.Libs.SCard? card, byte[]? sendBytes, int length)
		{
			// NewArray copies sendBytes into a fresh Java byte array, so the Java method works on
			// a copy.
			var native_sendBytes = global::Android.Runtime.JNIEnv.NewArray (sendBytes);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new global::Java.Interop.JniArgumentValue ((card == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) card).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_sendBytes);
				// length travels beside the array as its own int; this wrapper neither checks nor
				// uses it.
				__args [2] = new global::Java.Interop.JniArgumentValue (length);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("TransmitJson.(Lcom/veldevex/libs/SCard;[BI)Ljava/lang/String;", this, __args);
				// The reply's local reference is released once its text is copied into a managed
				// string.
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			} finally {
				// The copy happens before the free, so bytes the Java method wrote into the array
				// reach the caller's sendBytes. With a null sendBytes there is nothing to copy
				// back or free.
				if (sendBytes != null) {
					global::Android.Runtime.JNIEnv.CopyArray (native_sendBytes, sendBytes);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sendBytes);
				}
				global::System.GC.KeepAlive (card);
				global::System.GC.KeepAlive (sendBytes);
			}
		}

		static global::System.Delegate? cb_TransmitJson_Lcom_veldevex_libs_SCard_arrayBI;
#pragma warning disable 0169
		static global::System.Delegate GetTransmitJson_Lcom_veldevex_libs_SCard_arrayBIHandler ()
		{
			if (cb_TransmitJson_Lcom_veldevex_libs_SCard_arrayBI is null)
				cb_TransmitJson_Lcom_veldevex_libs_SCard_arrayBI = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLI_L) n_TransmitJson_Lcom_veldevex_libs_SCard_arrayBI);
			return cb_TransmitJson_Lcom_veldevex_libs_SCard_arrayBI;
		}

		static nint n_TransmitJson_Lcom_veldevex_libs_SCard_arrayBI (nint jnienv, nint native__this, nint native_card, nint native_sendBytes, int length)
		{
			global::Com.Qualanex.Gurelorribexlib.SCardWraper __this = global::Java.Lang.Object.GetObject<global::Com.Qualanex.Gurelorribexlib.SCardWraper> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Veldevex.Libs.SCard? card = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (native_card, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			byte[]? sendBytes = (byte[]?) global::Android.Runtime.JNIEnv.GetArray (native_sendBytes, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof (byte));
			// The managed reply becomes a new Java string local reference for the Java caller.
			var __ret = global::Android.Runtime.JNIEnv.NewString (__this.TransmitJson (card, sendBytes, length));
			// Mirrors the outgoing path: changes a managed override makes to sendBytes reach the
			// caller's Java array.
			if (sendBytes != null)
				global::Android.Runtime.JNIEnv.CopyArray (sendBytes, native_sendBytes);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Raw handle of SCardWraper's Java class, read from _members.
		/// </summary>
		internal static IntPtr class_ref {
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
			// ThresholdClass and ThresholdType always report SCardWraper's own Java class and
			// managed type, whatever the runtime subclass is.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether this wrapper takes over the given
		/// reference.
		/// </summary>
		protected SCardWraper (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Shared by every instance: it binds the Java class name to this managed type, and every
		/// call above looks up its method through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/qualanex/gurelorribexlib/SCardWraper", typeof (SCardWraper));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.qualanex.gurelorribexlib']/class[@name='SCardWraper']/constructor[@name='SCardWraper' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe SCardWraper () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the base constructor already bound a Java object, so a second
			// one must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Passing GetType() rather than the fixed class means a managed subclass gets a
				// Java object for its own type.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// The new local reference becomes this object's handle before FinishCreateInstance
				// runs the Java ()V constructor.
				SetHandle (__r.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}
	}
}
