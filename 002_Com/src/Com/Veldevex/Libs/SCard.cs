/*
 * Exposes the Java class com/veldevex/libs/SCard to managed code through JNI and lets Java call
 * back into managed overrides of its methods. Each public virtual method converts its arguments,
 * packs them into a stack-allocated block, invokes the Java method by its "name.signature" key
 * through the shared _members table, and releases what it created in a finally block. Strings,
 * arrays and lists become temporary local references, while wrapper objects pass their own
 * handles. Each method has a static n_ callback and a handler getter, which the runtime binds when
 * a subclass overrides that method. No state is kept here and no call order is enforced; results
 * come back as the Java long or through the nested objects passed in.
 */
using System;
using Android.Runtime;
using Com.Veldevex.Libs;
using Java.Interop;

namespace Com.Veldevex.Libs {

// Metadata.xml XPath class reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']"
[global::Android.Runtime.Register ("com/veldevex/libs/SCard", DoNotGenerateAcw=true)]
public partial class SCard : global::Java.Lang.Object {

	/// <summary>
	/// One lookup table shared by every member of SCard. It resolves and caches JNI method and
	/// field IDs from the "name.signature" keys below, so each key must match the Java declaration
	/// exactly; otherwise the call fails at run time because the member cannot be found.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("com/veldevex/libs/SCard", typeof (SCard));

	// Metadata.xml XPath field reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/field[@name='difference']"
	[Register ("difference")]
	public static global::Java.Lang.Long Difference {
		// Reads the Java static field on every access, and nothing is cached on the managed side.
		// GetObjectValue returns a local reference, which TransferLocalRef hands to the resulting
		// wrapper to release. A null field comes back as null.
		get {
			// The key is the field name followed by its JNI type descriptor, here java.lang.Long.
			const string __id = "difference.Ljava/lang/Long;";
			
			var __v = _members.StaticFields.GetObjectValue (__id);
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (__v.Handle, JniHandleOwnership.TransferLocalRef);
		}
		// Writes the Java static field directly, so every SCard user in the process sees the new
		// value. A null value clears the field.
		set {
			const string __id = "difference.Ljava/lang/Long;";
			
			// The temporary local reference is deleted in finally even if SetValue throws. The
			// field holds its own reference to the Long, so deleting the local one does not lose
			// the value.
			IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
			try {
				_members.StaticFields.SetValue (__id, new JniObjectReference (native_value));
			} finally {
				JNIEnv.DeleteLocalRef (native_value);
			}
		}
	}

	/// <summary>
	/// JNI class handle for com/veldevex/libs/SCard, taken from _members. It hides the base
	/// class_ref so that code in this type resolves against SCard.
	/// </summary>
	internal static new IntPtr class_ref {
		get {
			return _members.JniPeerType.PeerReference.Handle;
		}
	}

	/// <summary>
	/// Gives the runtime this class's lookup table, so inherited Java.Lang.Object calls on an SCard
	/// use the same cached IDs.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		get { return _members; }
	}

	/// <summary>
	/// Together with ThresholdType, this marks the Java class and managed type that this wrapper
	/// binds directly. When the instance is a managed subclass, the runtime compares against these
	/// and calls the Java implementation non-virtually. As a result, a base call from an override
	/// does not loop back into the override.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override IntPtr ThresholdClass {
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	/// <summary>
	/// The managed type paired with ThresholdClass; any other runtime type counts as a subclass.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override global::System.Type ThresholdType {
		get { return _members.ManagedPeerType; }
	}

	/// <summary>
	/// Used by the runtime to wrap a Java object that already exists, for example one handed to a
	/// callback. The transfer argument says whether this wrapper takes over the given reference and
	/// later releases it.
	/// </summary>
	protected SCard (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	// Metadata.xml XPath constructor reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/constructor[@name='SCard' and count(parameter)=0]"
	[Register (".ctor", "()V", "")]
	public unsafe SCard () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		// A derived type's constructor may already have created and bound the Java object.
		// Returning here prevents a second Java instance from being made for the same wrapper.
		if (Handle != IntPtr.Zero)
			return;

		const string __id = "()V";
		// StartCreateInstance creates the Java object for the actual runtime type, so a managed
		// subclass gets a matching Java counterpart. SetHandle then binds this wrapper and takes
		// over the returned local reference, and FinishCreateInstance completes construction with
		// the no-argument Java constructor. The three calls must stay in this order.
		var __o = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
		SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
		_members.InstanceMethods.FinishCreateInstance (__id, this, null);
	}

	/// <summary>
	/// Cached callback delegate for SCardConnect; it stays null until the runtime first asks for
	/// it.
	/// </summary>
	static Delegate? cb_SCardConnect_Ljava_lang_String_II;
#pragma warning disable 0169
	/// <summary>
	/// Named as the connector in SCardConnect's Register attribute, so the runtime calls it when it
	/// registers a managed subclass that overrides SCardConnect. JNINativeWrapper.CreateDelegate
	/// wraps the callback so that a managed exception is passed back to Java instead of escaping
	/// across the native boundary.
	/// </summary>
	static Delegate GetSCardConnect_Ljava_lang_String_IIHandler ()
	{
		if (cb_SCardConnect_Ljava_lang_String_II == null)
			cb_SCardConnect_Ljava_lang_String_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLII_J) n_SCardConnect_Ljava_lang_String_II);
		return cb_SCardConnect_Ljava_lang_String_II;
	}

	/// <summary>
	/// Runs when Java calls SCardConnect on an object whose managed type overrides it. It finds the
	/// managed wrapper for the Java this and converts the string without taking ownership, because
	/// that reference belongs to the Java caller. It then dispatches through the virtual method so
	/// the override runs, and the long it returns goes straight back to Java.
	/// </summary>
	static long n_SCardConnect_Ljava_lang_String_II (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// A null Java string still arrives here as null; the null-forgiving operator does not
		// change that.
		string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
		return __this.SCardConnect (p0, p1, p2);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardConnect' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
	[Register ("SCardConnect", "(Ljava/lang/String;II)J", "GetSCardConnect_Ljava_lang_String_IIHandler")]
	public virtual unsafe long SCardConnect (string? p0, int p1, int p2)
	{
		// NewString makes a Java string as a local reference, and a null p0 becomes a null
		// reference. Deleting it in finally stops repeated calls from filling the thread's limited
		// local reference table.
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			// Three argument slots in declaration order, matching the (String, int, int) signature
			// in the key. They live on the stack only for the duration of this call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (native_p0);
			__args [1] = new JniArgumentValue (p1);
			__args [2] = new JniArgumentValue (p2);
			// The Java method's long is returned unchanged; no status value is interpreted on the
			// managed side.
			return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardConnect.(Ljava/lang/String;II)J", this, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	static Delegate? cb_SCardControl_ILcom_veldevex_libs_SCard_SCardIOBuffer_;
#pragma warning disable 0169
	static Delegate GetSCardControl_ILcom_veldevex_libs_SCard_SCardIOBuffer_Handler ()
	{
		if (cb_SCardControl_ILcom_veldevex_libs_SCard_SCardIOBuffer_ == null)
			cb_SCardControl_ILcom_veldevex_libs_SCard_SCardIOBuffer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_J) n_SCardControl_ILcom_veldevex_libs_SCard_SCardIOBuffer_);
		return cb_SCardControl_ILcom_veldevex_libs_SCard_SCardIOBuffer_;
	}

	/// <summary>
	/// Java-to-managed entry for SCardControl. The buffer object is wrapped without taking
	/// ownership and may be null when Java passes null.
	/// </summary>
	static long n_SCardControl_ILcom_veldevex_libs_SCard_SCardIOBuffer_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		global::Com.Veldevex.Libs.SCard.SCardIOBuffer? p1 = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (native_p1, JniHandleOwnership.DoNotTransfer);
		return __this.SCardControl (p0, p1);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardControl' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.veldevex.libs.SCard.SCardIOBuffer']]"
	[Register ("SCardControl", "(ILcom/veldevex/libs/SCard$SCardIOBuffer;)J", "GetSCardControl_ILcom_veldevex_libs_SCard_SCardIOBuffer_Handler")]
	public virtual unsafe long SCardControl (int p0, global::Com.Veldevex.Libs.SCard.SCardIOBuffer? p1)
	{
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			// p1 goes by its existing handle rather than as a copy, so the Java method works on
			// the very object the caller holds. Anything the Java method stores there is read back
			// afterwards through p1's getters.
			__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardControl.(ILcom/veldevex/libs/SCard$SCardIOBuffer;)J", this, __args);
		} finally {
			// Keeps p1 reachable until the Java call has returned. Otherwise the wrapper could be
			// collected after its handle was read, and that handle could be deleted while Java
			// still uses it.
			global::System.GC.KeepAlive (p1);
		}
	}

	static Delegate? cb_SCardDisconnect_I;
#pragma warning disable 0169
	static Delegate GetSCardDisconnect_IHandler ()
	{
		if (cb_SCardDisconnect_I == null)
			cb_SCardDisconnect_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_J) n_SCardDisconnect_I);
		return cb_SCardDisconnect_I;
	}

	/// <summary>
	/// Entry for Java calls to an overridden SCardDisconnect; the int passes through unchanged.
	/// </summary>
	static long n_SCardDisconnect_I (IntPtr jnienv, IntPtr native__this, int p0)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return __this.SCardDisconnect (p0);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardDisconnect' and count(parameter)=1 and parameter[1][@type='int']]"
	[Register ("SCardDisconnect", "(I)J", "GetSCardDisconnect_IHandler")]
	public virtual unsafe long SCardDisconnect (int p0)
	{
		// A single int argument creates no references, so no finally block is needed.
		JniArgumentValue* __args = stackalloc JniArgumentValue [1];
		__args [0] = new JniArgumentValue (p0);
		return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardDisconnect.(I)J", this, __args);
	}

	static Delegate? cb_SCardEstablishContext_Landroid_content_Context_;
#pragma warning disable 0169
	static Delegate GetSCardEstablishContext_Landroid_content_Context_Handler ()
	{
		if (cb_SCardEstablishContext_Landroid_content_Context_ == null)
			cb_SCardEstablishContext_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_J) n_SCardEstablishContext_Landroid_content_Context_);
		return cb_SCardEstablishContext_Landroid_content_Context_;
	}

	/// <summary>
	/// Java-to-managed entry for SCardEstablishContext; the Android context is wrapped without
	/// taking ownership.
	/// </summary>
	static long n_SCardEstablishContext_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		global::Android.Content.Context? p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
		return __this.SCardEstablishContext (p0);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardEstablishContext' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
	[Register ("SCardEstablishContext", "(Landroid/content/Context;)J", "GetSCardEstablishContext_Landroid_content_Context_Handler")]
	public virtual unsafe long SCardEstablishContext (global::Android.Content.Context? p0)
	{
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null context is passed to Java as a null reference, and the Java method decides
			// how to handle it.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardEstablishContext.(Landroid/content/Context;)J", this, __args);
		} finally {
			global::System.GC.KeepAlive (p0);
		}
	}

	static Delegate? cb_SCardGetAttrib_Lcom_veldevex_libs_SCard_SCardAttribute_;
#pragma warning disable 0169
	static Delegate GetSCardGetAttrib_Lcom_veldevex_libs_SCard_SCardAttribute_Handler ()
	{
		if (cb_SCardGetAttrib_Lcom_veldevex_libs_SCard_SCardAttribute_ == null)
			cb_SCardGetAttrib_Lcom_veldevex_libs_SCard_SCardAttribute_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_J) n_SCardGetAttrib_Lcom_veldevex_libs_SCard_SCardAttribute_);
		return cb_SCardGetAttrib_Lcom_veldevex_libs_SCard_SCardAttribute_;
	}

	/// <summary>
	/// Converts the Java attribute object to its managed wrapper, reusing a registered wrapper
	/// where one exists, and dispatches to the override.
	/// </summary>
	static long n_SCardGetAttrib_Lcom_veldevex_libs_SCard_SCardAttribute_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		global::Com.Veldevex.Libs.SCard.SCardAttribute? p0 = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardAttribute> (native_p0, JniHandleOwnership.DoNotTransfer);
		return __this.SCardGetAttrib (p0);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardGetAttrib' and count(parameter)=1 and parameter[1][@type='com.veldevex.libs.SCard.SCardAttribute']]"
	[Register ("SCardGetAttrib", "(Lcom/veldevex/libs/SCard$SCardAttribute;)J", "GetSCardGetAttrib_Lcom_veldevex_libs_SCard_SCardAttribute_Handler")]
	public virtual unsafe long SCardGetAttrib (global::Com.Veldevex.Libs.SCard.SCardAttribute? p0)
	{
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The attribute object is shared with Java by handle. Whatever the Java method sets on
			// it is therefore read afterwards through GetnAttrId, GetnAttrLen and GetAbyAttr on
			// the same instance.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
			return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardGetAttrib.(Lcom/veldevex/libs/SCard$SCardAttribute;)J", this, __args);
		} finally {
			global::System.GC.KeepAlive (p0);
		}
	}

	static Delegate? cb_SCardGetStatusChange_JarrayLcom_veldevex_libs_SCard_SCARD_READERSTATE_I;
#pragma warning disable 0169
	static Delegate GetSCardGetStatusChange_JarrayLcom_veldevex_libs_SCard_SCARD_READERSTATE_IHandler ()
	{
		if (cb_SCardGetStatusChange_JarrayLcom_veldevex_libs_SCard_SCARD_READERSTATE_I == null)
			cb_SCardGetStatusChange_JarrayLcom_veldevex_libs_SCard_SCARD_READERSTATE_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJLI_J) n_SCardGetStatusChange_JarrayLcom_veldevex_libs_SCard_SCARD_READERSTATE_I);
		return cb_SCardGetStatusChange_JarrayLcom_veldevex_libs_SCard_SCARD_READERSTATE_I;
	}

	/// <summary>
	/// Java-to-managed entry for SCardGetStatusChange. The Java array is converted to a managed
	/// array of wrappers and the override runs. The managed array is then copied back, so any
	/// elements the override replaced are seen by the Java caller.
	/// </summary>
	static long n_SCardGetStatusChange_JarrayLcom_veldevex_libs_SCard_SCARD_READERSTATE_I (IntPtr jnienv, IntPtr native__this, long p0, IntPtr native_p1, int p2)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE[]? p1 = (global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE[]?) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE));
		var __ret = __this.SCardGetStatusChange (p0, p1, p2);
		if (p1 != null)
			JNIEnv.CopyArray (p1, native_p1);
		return __ret;
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardGetStatusChange' and count(parameter)=3 and parameter[1][@type='long'] and parameter[2][@type='com.veldevex.libs.SCard.SCARD_READERSTATE[]'] and parameter[3][@type='int']]"
	[Register ("SCardGetStatusChange", "(J[Lcom/veldevex/libs/SCard$SCARD_READERSTATE;I)J", "GetSCardGetStatusChange_JarrayLcom_veldevex_libs_SCard_SCARD_READERSTATE_IHandler")]
	public virtual unsafe long SCardGetStatusChange (long p0, global::Com.Veldevex.Libs.SCard.SCARD_READERSTATE[]? p1, int p2)
	{
		// NewArray builds a new Java array that holds references to the same element objects, so
		// state the Java method sets on elements is visible through their getters. For example, a
		// two-element p1 becomes a two-element Java array whose slots point at p1[0] and p1[1].
		IntPtr native_p1 = JNIEnv.NewArray (p1);
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (native_p1);
			__args [2] = new JniArgumentValue (p2);
			// Arguments follow the (long, array, int) order of the signature key.
			return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardGetStatusChange.(J[Lcom/veldevex/libs/SCard$SCARD_READERSTATE;I)J", this, __args);
		} finally {
			// Copies the Java array's slots back into p1, so any element the Java side replaced
			// appears there, and then deletes the temporary array's local reference. A null p1
			// produced no array, so both steps are skipped.
			if (p1 != null) {
				JNIEnv.CopyArray (native_p1, p1);
				JNIEnv.DeleteLocalRef (native_p1);
			}
			// Keeps p1, and through it its elements, reachable until the copy-back has finished.
			global::System.GC.KeepAlive (p1);
		}
	}

	static Delegate? cb_SCardListReaders_Landroid_content_Context_Ljava_util_ArrayList_;
#pragma warning disable 0169
	static Delegate GetSCardListReaders_Landroid_content_Context_Ljava_util_ArrayList_Handler ()
	{
		if (cb_SCardListReaders_Landroid_content_Context_Ljava_util_ArrayList_ == null)
			cb_SCardListReaders_Landroid_content_Context_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_J) n_SCardListReaders_Landroid_content_Context_Ljava_util_ArrayList_);
		return cb_SCardListReaders_Landroid_content_Context_Ljava_util_ArrayList_;
	}

	/// <summary>
	/// Java-to-managed entry for SCardListReaders. The Java ArrayList is wrapped as an IList view
	/// of the same Java list without taking ownership, so items the override adds land in the
	/// caller's Java list.
	/// </summary>
	static long n_SCardListReaders_Landroid_content_Context_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		global::Android.Content.Context? p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
		global::System.Collections.IList? p1 = global::Android.Runtime.JavaList.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
		return __this.SCardListReaders (p0, p1);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardListReaders' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.util.ArrayList']]"
	[Register ("SCardListReaders", "(Landroid/content/Context;Ljava/util/ArrayList;)J", "GetSCardListReaders_Landroid_content_Context_Ljava_util_ArrayList_Handler")]
	public virtual unsafe long SCardListReaders (global::Android.Content.Context? p0, global::System.Collections.IList? p1)
	{
		// Produces a local reference to a java.util.ArrayList for the call; a null p1 is sent as
		// null.
		IntPtr native_p1 = global::Android.Runtime.JavaList.ToLocalJniHandle (p1);
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JniArgumentValue (native_p1);
			return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardListReaders.(Landroid/content/Context;Ljava/util/ArrayList;)J", this, __args);
		} finally {
			// Only the call's local reference is deleted here, not the list object. KeepAlive
			// holds both managed arguments until the Java method has returned.
			JNIEnv.DeleteLocalRef (native_p1);
			global::System.GC.KeepAlive (p0);
			global::System.GC.KeepAlive (p1);
		}
	}

	static Delegate? cb_SCardReconnect_III;
#pragma warning disable 0169
	static Delegate GetSCardReconnect_IIIHandler ()
	{
		if (cb_SCardReconnect_III == null)
			cb_SCardReconnect_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIII_J) n_SCardReconnect_III);
		return cb_SCardReconnect_III;
	}

	/// <summary>
	/// Entry for Java calls to an overridden SCardReconnect; all three ints pass through unchanged.
	/// </summary>
	static long n_SCardReconnect_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return __this.SCardReconnect (p0, p1, p2);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardReconnect' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
	[Register ("SCardReconnect", "(III)J", "GetSCardReconnect_IIIHandler")]
	public virtual unsafe long SCardReconnect (int p0, int p1, int p2)
	{
		// Three int slots in the (III) order of the key.
		JniArgumentValue* __args = stackalloc JniArgumentValue [3];
		__args [0] = new JniArgumentValue (p0);
		__args [1] = new JniArgumentValue (p1);
		__args [2] = new JniArgumentValue (p2);
		return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardReconnect.(III)J", this, __args);
	}

	static Delegate? cb_SCardReleaseContext;
#pragma warning disable 0169
	static Delegate GetSCardReleaseContextHandler ()
	{
		if (cb_SCardReleaseContext == null)
			cb_SCardReleaseContext = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_SCardReleaseContext);
		return cb_SCardReleaseContext;
	}

	/// <summary>
	/// Entry for an overridden SCardReleaseContext; there are no arguments to convert.
	/// </summary>
	static long n_SCardReleaseContext (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return __this.SCardReleaseContext ();
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardReleaseContext' and count(parameter)=0]"
	[Register ("SCardReleaseContext", "()J", "GetSCardReleaseContextHandler")]
	public virtual unsafe long SCardReleaseContext ()
	{
		// This is a no-argument method, so a null argument pointer is passed instead of an empty
		// block.
		return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardReleaseContext.()J", this, null);
	}

	static Delegate? cb_SCardStatus_Lcom_veldevex_libs_SCard_SCardState_;
#pragma warning disable 0169
	static Delegate GetSCardStatus_Lcom_veldevex_libs_SCard_SCardState_Handler ()
	{
		if (cb_SCardStatus_Lcom_veldevex_libs_SCard_SCardState_ == null)
			cb_SCardStatus_Lcom_veldevex_libs_SCard_SCardState_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_J) n_SCardStatus_Lcom_veldevex_libs_SCard_SCardState_);
		return cb_SCardStatus_Lcom_veldevex_libs_SCard_SCardState_;
	}

	/// <summary>
	/// Entry for an overridden SCardStatus; the state object is wrapped without taking ownership
	/// and may be null.
	/// </summary>
	static long n_SCardStatus_Lcom_veldevex_libs_SCard_SCardState_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		global::Com.Veldevex.Libs.SCard.SCardState? p0 = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardState> (native_p0, JniHandleOwnership.DoNotTransfer);
		return __this.SCardStatus (p0);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardStatus' and count(parameter)=1 and parameter[1][@type='com.veldevex.libs.SCard.SCardState']]"
	[Register ("SCardStatus", "(Lcom/veldevex/libs/SCard$SCardState;)J", "GetSCardStatus_Lcom_veldevex_libs_SCard_SCardState_Handler")]
	public virtual unsafe long SCardStatus (global::Com.Veldevex.Libs.SCard.SCardState? p0)
	{
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The state object is shared by handle. Values the Java method stores in it are read
			// afterwards through SzReader, GetnState, GetnProtocol, GetnATRlen and GetAbyATR on
			// the same instance.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
			return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardStatus.(Lcom/veldevex/libs/SCard$SCardState;)J", this, __args);
		} finally {
			global::System.GC.KeepAlive (p0);
		}
	}

	static Delegate? cb_SCardTransmit_Lcom_veldevex_libs_SCard_SCardIOBuffer_;
#pragma warning disable 0169
	static Delegate GetSCardTransmit_Lcom_veldevex_libs_SCard_SCardIOBuffer_Handler ()
	{
		if (cb_SCardTransmit_Lcom_veldevex_libs_SCard_SCardIOBuffer_ == null)
			cb_SCardTransmit_Lcom_veldevex_libs_SCard_SCardIOBuffer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_J) n_SCardTransmit_Lcom_veldevex_libs_SCard_SCardIOBuffer_);
		return cb_SCardTransmit_Lcom_veldevex_libs_SCard_SCardIOBuffer_;
	}

	/// <summary>
	/// Entry for an overridden SCardTransmit; it wraps the Java buffer object and forwards it to
	/// the override.
	/// </summary>
	static long n_SCardTransmit_Lcom_veldevex_libs_SCard_SCardIOBuffer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		global::Com.Veldevex.Libs.SCard.SCardIOBuffer? p0 = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard.SCardIOBuffer> (native_p0, JniHandleOwnership.DoNotTransfer);
		return __this.SCardTransmit (p0);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='SCardTransmit' and count(parameter)=1 and parameter[1][@type='com.veldevex.libs.SCard.SCardIOBuffer']]"
	[Register ("SCardTransmit", "(Lcom/veldevex/libs/SCard$SCardIOBuffer;)J", "GetSCardTransmit_Lcom_veldevex_libs_SCard_SCardIOBuffer_Handler")]
	public virtual unsafe long SCardTransmit (global::Com.Veldevex.Libs.SCard.SCardIOBuffer? p0)
	{
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Java sees the same SCardIOBuffer object, so everything the Java method reads or
			// writes goes through that object. Arrays passed earlier to its setters are separate
			// copies and are not updated by this call.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
			return _members.InstanceMethods.InvokeVirtualInt64Method ("SCardTransmit.(Lcom/veldevex/libs/SCard$SCardIOBuffer;)J", this, __args);
		} finally {
			global::System.GC.KeepAlive (p0);
		}
	}

	static Delegate? cb_USBRequestPermission_Landroid_content_Context_;
#pragma warning disable 0169
	static Delegate GetUSBRequestPermission_Landroid_content_Context_Handler ()
	{
		if (cb_USBRequestPermission_Landroid_content_Context_ == null)
			cb_USBRequestPermission_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_J) n_USBRequestPermission_Landroid_content_Context_);
		return cb_USBRequestPermission_Landroid_content_Context_;
	}

	/// <summary>
	/// Entry for an overridden USBRequestPermission; the context is wrapped without taking
	/// ownership.
	/// </summary>
	static long n_USBRequestPermission_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Veldevex.Libs.SCard __this = global::Java.Lang.Object.GetObject<global::Com.Veldevex.Libs.SCard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		global::Android.Content.Context? p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
		return __this.USBRequestPermission (p0);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.veldevex.libs']/class[@name='SCard']/method[@name='USBRequestPermission' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
	[Register ("USBRequestPermission", "(Landroid/content/Context;)J", "GetUSBRequestPermission_Landroid_content_Context_Handler")]
	public virtual unsafe long USBRequestPermission (global::Android.Content.Context? p0)
	{
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null context is sent as a null reference. The Java method's long comes back
			// unchanged once it returns.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return _members.InstanceMethods.InvokeVirtualInt64Method ("USBRequestPermission.(Landroid/content/Context;)J", this, __args);
		} finally {
			global::System.GC.KeepAlive (p0);
		}
	}

}
}
