/*
 * Exposes an existing Java class to managed code through JNI, so an app can construct it, read and
 * write its integer settings, set and fetch byte data and prologue values, and get its byte form.
 * Every public member forwards to the Java method named by a name-and-signature string, which is
 * resolved and cached in one static JniPeerMembers shared by all instances. For the reverse
 * direction, each member has a connector that lazily builds and caches a delegate. Java calls
 * through that delegate into an n_ method, which finds the managed peer and calls the public
 * member, so managed subclasses can override behaviour. All settings live in the Java object, and
 * byte arrays cross the boundary as copies that are copied back after each call.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Ralnono.Smartcard
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']"
	[global::Android.Runtime.RegisterAttribute ("com/ralnono/smartcard/PinModify", DoNotGenerateAcw=true)]
	public class PinModify : global::Java.Lang.Object {
		/// <summary>
		/// Shared by every instance and subclass. It holds the Java class reference and caches the
		/// method and constructor IDs resolved from the signature strings below, so each lookup
		/// happens once per process. The class path string must match the Java class exactly, or
		/// every member fails at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/ralnono/smartcard/PinModify", typeof (PinModify));

		/// <summary>
		/// Raw handle of the Java class. Callers may use it but must not delete it, because the
		/// reference belongs to _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returns the static cache, so the base class invokes members through the same resolved
		/// IDs whatever subclass the instance is.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, marks this class as the boundary of the binding. The base
		/// class uses this to route calls made on a managed subclass to this Java class's
		/// implementation.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists, for example when a
		/// callback below calls GetObject for an instance that has no managed peer yet. The
		/// transfer argument says whether this wrapper takes over the JNI reference.
		/// </summary>
		protected PinModify (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}



		/// <summary>
		/// Each cb_ field caches the delegate that its connector method below hands to the runtime,
		/// created on first request. Holding it in a static field keeps it reachable for as long as
		/// Java may call through it, and only its own connector ever writes it.
		/// </summary>
		static Delegate cb_getConfirmPin;

		static Delegate cb_setConfirmPin_I;

		static Delegate cb_getEntryValidationCondition;

		static Delegate cb_setEntryValidationCondition_I;

		static Delegate cb_getFormatString;

		static Delegate cb_setFormatString_I;

		static Delegate cb_getInsertionOffsetNew;

		static Delegate cb_setInsertionOffsetNew_I;

		static Delegate cb_getInsertionOffsetOld;

		static Delegate cb_setInsertionOffsetOld_I;

		static Delegate cb_getLangId;

		static Delegate cb_setLangId_I;

		static Delegate cb_getMsgIndex1;

		static Delegate cb_setMsgIndex1_I;

		static Delegate cb_getMsgIndex2;

		static Delegate cb_setMsgIndex2_I;

		static Delegate cb_getMsgIndex3;

		static Delegate cb_setMsgIndex3_I;

		static Delegate cb_getNumberMessage;

		static Delegate cb_setNumberMessage_I;

		static Delegate cb_getPinBlockString;

		static Delegate cb_setPinBlockString_I;

		static Delegate cb_getPinLengthFormat;

		static Delegate cb_setPinLengthFormat_I;

		static Delegate cb_getPinMaxExtraDigit;

		static Delegate cb_setPinMaxExtraDigit_I;

		static Delegate cb_getTimeOut;

		static Delegate cb_setTimeOut_I;

		static Delegate cb_getTimeOut2;

		static Delegate cb_setTimeOut2_I;

		/// <summary>
		/// These fields serve the plain methods rather than the properties. Their suffixes follow
		/// the JNI parameter types, so arrayBI stands for a byte array and an int, and II for two
		/// ints.
		/// </summary>
		static Delegate cb_getData;

		static Delegate cb_getTeoPrologue_I;

		static Delegate cb_setData_arrayBI;

		static Delegate cb_setTeoPrologue_II;

		static Delegate cb_toByteArray;

		/// <summary>
		/// Creates a new Java object with the no-argument constructor and binds it to this wrapper
		/// before returning.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe PinModify () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the runtime attached a Java object before this constructor
			// ran, so creating a second object is skipped.
			if (Handle != IntPtr.Zero)
				return;

			// Creation is split in two steps. StartCreateInstance gets a Java instance for the
			// actual runtime type, which may be a managed subclass, using the constructor
			// signature, which must match the Java one.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle is attached before FinishCreateInstance runs the Java constructor. If
			// that constructor calls an overridden method, the callback then finds this managed
			// peer instead of building another. TransferLocalRef lets the wrapper take over and
			// release the local reference.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Passes twenty values straight to the matching Java constructor. Nothing is checked on
		/// this side, and the argument order must follow the signature exactly, because a swap
		/// still compiles.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(IIIIIIIIIIIIIIIIII[BI)V", "")]
		public unsafe PinModify (int p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, int p11, int p12, int p13, int p14, int p15, int p16, int p17, byte[] p18, int p19) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same early return as the parameterless constructor, for a Java object attached
			// before this constructor ran.
			if (Handle != IntPtr.Zero)
				return;

			// p18 is copied into a new Java byte array, because Java cannot read a managed array
			// directly. The local reference is released in the finally block.
			IntPtr native_p18 = JNIEnv.NewArray (p18);
			try {
				// Stack buffer with one JniArgumentValue per constructor argument. It only has to
				// live for the duration of the JNI calls below.
				JniArgumentValue* __args = stackalloc JniArgumentValue [20];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				__args [4] = new JniArgumentValue (p4);
				__args [5] = new JniArgumentValue (p5);
				__args [6] = new JniArgumentValue (p6);
				__args [7] = new JniArgumentValue (p7);
				__args [8] = new JniArgumentValue (p8);
				__args [9] = new JniArgumentValue (p9);
				__args [10] = new JniArgumentValue (p10);
				__args [11] = new JniArgumentValue (p11);
				__args [12] = new JniArgumentValue (p12);
				__args [13] = new JniArgumentValue (p13);
				__args [14] = new JniArgumentValue (p14);
				__args [15] = new JniArgumentValue (p15);
				__args [16] = new JniArgumentValue (p16);
				__args [17] = new JniArgumentValue (p17);
				// The byte array travels as its JNI handle in the nineteenth slot, matching the [B
				// in the signature. Eighteen int slots come before it and one int follows.
				__args [18] = new JniArgumentValue (native_p18);
				__args [19] = new JniArgumentValue (p19);

				// Same two-step creation as the parameterless constructor, with the argument
				// buffer passed to both steps.
				var __r = _members.InstanceMethods.StartCreateInstance ("(IIIIIIIIIIIIIIIIII[BI)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(IIIIIIIIIIIIIIIIII[BI)V", this, __args);
			} finally {
				// Copies the Java array back into p18, so the caller sees any change the Java
				// constructor made to it. A null p18 skips both the copy-back and the delete.
				if (p18 != null) {
					JNIEnv.CopyArray (native_p18, p18);
					JNIEnv.DeleteLocalRef (native_p18);
				}

				// Keeps p18 reachable until the copy-back has finished, even on the exception
				// path.
				GC.KeepAlive (p18);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getConfirmPin' and count(parameter)=0]"
		public virtual unsafe int ConfirmPin {
			// Every read goes to the Java object, and nothing is cached here, so the value always
			// reflects the current Java state.
			[Register ("getConfirmPin", "()I", "GetGetConfirmPinHandler")]
			get {
				// The lookup key is the Java method name joined to its JNI signature, here no
				// arguments and an int result. A typo in it only shows up at run time, when the
				// method cannot be found.
				const string __id = "getConfirmPin.()I";
				// A call without parameters needs no argument buffer, so null is passed.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setConfirmPin' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setConfirmPin", "(I)V", "GetSetConfirmPin_IHandler")]
			set {
				const string __id = "setConfirmPin.(I)V";
				// One slot holds the new value, which goes to Java unchanged. No range check is
				// made on this side.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector named in the Register attribute above. The runtime calls it when a managed
		/// subclass overrides ConfirmPin, so that Java calls to getConfirmPin reach the override.
		/// </summary>
		static Delegate GetGetConfirmPinHandler ()
		{
			// The delegate is built on the first request and reused afterwards. JNINativeWrapper
			// wraps the method so that a managed exception is handed back to Java instead of
			// crossing the native boundary unhandled.
			if (cb_getConfirmPin == null)
				cb_getConfirmPin = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetConfirmPin);
			return cb_getConfirmPin;
		}

		/// <summary>
		/// Entry point that Java calls, with Java's environment pointer and a reference to the Java
		/// object.
		/// </summary>
		static int n_GetConfirmPin (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed wrapper for the Java object, building one through the protected
			// constructor if none exists yet. DoNotTransfer leaves the caller's reference
			// untouched.
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Goes through the virtual property, so a subclass override supplies the value
			// returned to Java.
			return __this.ConfirmPin;
		}

		static Delegate GetSetConfirmPin_IHandler ()
		{
			if (cb_setConfirmPin_I == null)
				cb_setConfirmPin_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetConfirmPin_I);
			return cb_setConfirmPin_I;
		}

		/// <summary>
		/// Setter counterpart of n_GetConfirmPin. The int from Java is handed to the managed
		/// setter, which a subclass may override.
		/// </summary>
		static void n_SetConfirmPin_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ConfirmPin = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getEntryValidationCondition' and count(parameter)=0]"
		public virtual unsafe int EntryValidationCondition {
			// Same forwarding pattern as ConfirmPin, for the getEntryValidationCondition and
			// setEntryValidationCondition pair. The int is passed through without any check on
			// this side.
			[Register ("getEntryValidationCondition", "()I", "GetGetEntryValidationConditionHandler")]
			get {
				const string __id = "getEntryValidationCondition.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setEntryValidationCondition' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setEntryValidationCondition", "(I)V", "GetSetEntryValidationCondition_IHandler")]
			set {
				// The setter resolves its own method ID under a separate key, so the getter and
				// setter never share a cache entry.
				const string __id = "setEntryValidationCondition.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Lazily cached connector for overriding the getter. Every later request returns the same
		/// delegate.
		/// </summary>
		static Delegate GetGetEntryValidationConditionHandler ()
		{
			if (cb_getEntryValidationCondition == null)
				cb_getEntryValidationCondition = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEntryValidationCondition);
			return cb_getEntryValidationCondition;
		}

		static int n_GetEntryValidationCondition (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EntryValidationCondition;
		}

		static Delegate GetSetEntryValidationCondition_IHandler ()
		{
			if (cb_setEntryValidationCondition_I == null)
				cb_setEntryValidationCondition_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetEntryValidationCondition_I);
			return cb_setEntryValidationCondition_I;
		}

		/// <summary>
		/// Called from Java for the setter, and routes the value to the possibly overridden managed
		/// property.
		/// </summary>
		static void n_SetEntryValidationCondition_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EntryValidationCondition = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getFormatString' and count(parameter)=0]"
		public virtual unsafe int FormatString {
			[Register ("getFormatString", "()I", "GetGetFormatStringHandler")]
			get {
				const string __id = "getFormatString.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setFormatString' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setFormatString", "(I)V", "GetSetFormatString_IHandler")]
			set {
				const string __id = "setFormatString.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for the FormatString getter, used only when a managed subclass overrides the
		/// property.
		/// </summary>
		static Delegate GetGetFormatStringHandler ()
		{
			if (cb_getFormatString == null)
				cb_getFormatString = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetFormatString);
			return cb_getFormatString;
		}

		static int n_GetFormatString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FormatString;
		}

		static Delegate GetSetFormatString_IHandler ()
		{
			if (cb_setFormatString_I == null)
				cb_setFormatString_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetFormatString_I);
			return cb_setFormatString_I;
		}

		/// <summary>
		/// Hands Java's int to the managed setter unchanged.
		/// </summary>
		static void n_SetFormatString_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.FormatString = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getInsertionOffsetNew' and count(parameter)=0]"
		public virtual unsafe int InsertionOffsetNew {
			// The int is read from and written to Java as is. No bound is enforced on the managed
			// side, so negative values pass through too.
			[Register ("getInsertionOffsetNew", "()I", "GetGetInsertionOffsetNewHandler")]
			get {
				const string __id = "getInsertionOffsetNew.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setInsertionOffsetNew' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setInsertionOffsetNew", "(I)V", "GetSetInsertionOffsetNew_IHandler")]
			set {
				const string __id = "setInsertionOffsetNew.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to getInsertionOffsetNew on an overriding subclass.
		/// </summary>
		static Delegate GetGetInsertionOffsetNewHandler ()
		{
			if (cb_getInsertionOffsetNew == null)
				cb_getInsertionOffsetNew = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetInsertionOffsetNew);
			return cb_getInsertionOffsetNew;
		}

		static int n_GetInsertionOffsetNew (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.InsertionOffsetNew;
		}

		static Delegate GetSetInsertionOffsetNew_IHandler ()
		{
			if (cb_setInsertionOffsetNew_I == null)
				cb_setInsertionOffsetNew_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetInsertionOffsetNew_I);
			return cb_setInsertionOffsetNew_I;
		}

		/// <summary>
		/// Looks up the managed peer, then assigns through the virtual setter so an override sees
		/// the value.
		/// </summary>
		static void n_SetInsertionOffsetNew_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InsertionOffsetNew = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getInsertionOffsetOld' and count(parameter)=0]"
		public virtual unsafe int InsertionOffsetOld {
			// Separate from InsertionOffsetNew, with its own Java getter and setter. Setting one
			// never changes the other on this side.
			[Register ("getInsertionOffsetOld", "()I", "GetGetInsertionOffsetOldHandler")]
			get {
				const string __id = "getInsertionOffsetOld.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setInsertionOffsetOld' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setInsertionOffsetOld", "(I)V", "GetSetInsertionOffsetOld_IHandler")]
			set {
				const string __id = "setInsertionOffsetOld.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Built once and then reused, like every other connector in this class.
		/// </summary>
		static Delegate GetGetInsertionOffsetOldHandler ()
		{
			if (cb_getInsertionOffsetOld == null)
				cb_getInsertionOffsetOld = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetInsertionOffsetOld);
			return cb_getInsertionOffsetOld;
		}

		static int n_GetInsertionOffsetOld (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.InsertionOffsetOld;
		}

		static Delegate GetSetInsertionOffsetOld_IHandler ()
		{
			if (cb_setInsertionOffsetOld_I == null)
				cb_setInsertionOffsetOld_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetInsertionOffsetOld_I);
			return cb_setInsertionOffsetOld_I;
		}

		/// <summary>
		/// Java-facing setter path for InsertionOffsetOld.
		/// </summary>
		static void n_SetInsertionOffsetOld_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InsertionOffsetOld = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getLangId' and count(parameter)=0]"
		public virtual unsafe int LangId {
			// Forwards to getLangId and setLangId. The value is an opaque int here and is not
			// checked.
			[Register ("getLangId", "()I", "GetGetLangIdHandler")]
			get {
				const string __id = "getLangId.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setLangId' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setLangId", "(I)V", "GetSetLangId_IHandler")]
			set {
				const string __id = "setLangId.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for LangId, created on first request.
		/// </summary>
		static Delegate GetGetLangIdHandler ()
		{
			if (cb_getLangId == null)
				cb_getLangId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetLangId);
			return cb_getLangId;
		}

		static int n_GetLangId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.LangId;
		}

		static Delegate GetSetLangId_IHandler ()
		{
			if (cb_setLangId_I == null)
				cb_setLangId_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetLangId_I);
			return cb_setLangId_I;
		}

		/// <summary>
		/// Routes Java's setLangId call to the managed property.
		/// </summary>
		static void n_SetLangId_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.LangId = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getMsgIndex1' and count(parameter)=0]"
		public virtual unsafe int MsgIndex1 {
			// The three message index properties are independent. Each has its own Java getter and
			// setter, cache keys and pair of cached delegates.
			[Register ("getMsgIndex1", "()I", "GetGetMsgIndex1Handler")]
			get {
				const string __id = "getMsgIndex1.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setMsgIndex1' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setMsgIndex1", "(I)V", "GetSetMsgIndex1_IHandler")]
			set {
				const string __id = "setMsgIndex1.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for MsgIndex1.
		/// </summary>
		static Delegate GetGetMsgIndex1Handler ()
		{
			if (cb_getMsgIndex1 == null)
				cb_getMsgIndex1 = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetMsgIndex1);
			return cb_getMsgIndex1;
		}

		static int n_GetMsgIndex1 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MsgIndex1;
		}

		static Delegate GetSetMsgIndex1_IHandler ()
		{
			if (cb_setMsgIndex1_I == null)
				cb_setMsgIndex1_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetMsgIndex1_I);
			return cb_setMsgIndex1_I;
		}

		/// <summary>
		/// Setter path from Java for MsgIndex1.
		/// </summary>
		static void n_SetMsgIndex1_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.MsgIndex1 = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getMsgIndex2' and count(parameter)=0]"
		public virtual unsafe int MsgIndex2 {
			// Second of the three message indexes, forwarded the same way as MsgIndex1.
			[Register ("getMsgIndex2", "()I", "GetGetMsgIndex2Handler")]
			get {
				const string __id = "getMsgIndex2.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setMsgIndex2' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setMsgIndex2", "(I)V", "GetSetMsgIndex2_IHandler")]
			set {
				const string __id = "setMsgIndex2.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for MsgIndex2.
		/// </summary>
		static Delegate GetGetMsgIndex2Handler ()
		{
			if (cb_getMsgIndex2 == null)
				cb_getMsgIndex2 = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetMsgIndex2);
			return cb_getMsgIndex2;
		}

		static int n_GetMsgIndex2 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MsgIndex2;
		}

		static Delegate GetSetMsgIndex2_IHandler ()
		{
			if (cb_setMsgIndex2_I == null)
				cb_setMsgIndex2_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetMsgIndex2_I);
			return cb_setMsgIndex2_I;
		}

		/// <summary>
		/// Setter path from Java for MsgIndex2.
		/// </summary>
		static void n_SetMsgIndex2_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.MsgIndex2 = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getMsgIndex3' and count(parameter)=0]"
		public virtual unsafe int MsgIndex3 {
			// Third message index, again read and written directly on the Java object.
			[Register ("getMsgIndex3", "()I", "GetGetMsgIndex3Handler")]
			get {
				const string __id = "getMsgIndex3.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setMsgIndex3' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setMsgIndex3", "(I)V", "GetSetMsgIndex3_IHandler")]
			set {
				const string __id = "setMsgIndex3.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for MsgIndex3.
		/// </summary>
		static Delegate GetGetMsgIndex3Handler ()
		{
			if (cb_getMsgIndex3 == null)
				cb_getMsgIndex3 = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetMsgIndex3);
			return cb_getMsgIndex3;
		}

		static int n_GetMsgIndex3 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MsgIndex3;
		}

		static Delegate GetSetMsgIndex3_IHandler ()
		{
			if (cb_setMsgIndex3_I == null)
				cb_setMsgIndex3_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetMsgIndex3_I);
			return cb_setMsgIndex3_I;
		}

		/// <summary>
		/// Setter path from Java for MsgIndex3.
		/// </summary>
		static void n_SetMsgIndex3_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.MsgIndex3 = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getNumberMessage' and count(parameter)=0]"
		public virtual unsafe int NumberMessage {
			// Forwards to getNumberMessage and setNumberMessage. Nothing here links this count to
			// the three index properties, so keeping them consistent is up to the caller or the
			// Java class.
			[Register ("getNumberMessage", "()I", "GetGetNumberMessageHandler")]
			get {
				const string __id = "getNumberMessage.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setNumberMessage' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setNumberMessage", "(I)V", "GetSetNumberMessage_IHandler")]
			set {
				const string __id = "setNumberMessage.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for NumberMessage.
		/// </summary>
		static Delegate GetGetNumberMessageHandler ()
		{
			if (cb_getNumberMessage == null)
				cb_getNumberMessage = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetNumberMessage);
			return cb_getNumberMessage;
		}

		static int n_GetNumberMessage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NumberMessage;
		}

		static Delegate GetSetNumberMessage_IHandler ()
		{
			if (cb_setNumberMessage_I == null)
				cb_setNumberMessage_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetNumberMessage_I);
			return cb_setNumberMessage_I;
		}

		/// <summary>
		/// Setter path from Java for NumberMessage.
		/// </summary>
		static void n_SetNumberMessage_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NumberMessage = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getPinBlockString' and count(parameter)=0]"
		public virtual unsafe int PinBlockString {
			[Register ("getPinBlockString", "()I", "GetGetPinBlockStringHandler")]
			get {
				const string __id = "getPinBlockString.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setPinBlockString' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setPinBlockString", "(I)V", "GetSetPinBlockString_IHandler")]
			set {
				const string __id = "setPinBlockString.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for PinBlockString.
		/// </summary>
		static Delegate GetGetPinBlockStringHandler ()
		{
			if (cb_getPinBlockString == null)
				cb_getPinBlockString = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetPinBlockString);
			return cb_getPinBlockString;
		}

		static int n_GetPinBlockString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PinBlockString;
		}

		static Delegate GetSetPinBlockString_IHandler ()
		{
			if (cb_setPinBlockString_I == null)
				cb_setPinBlockString_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetPinBlockString_I);
			return cb_setPinBlockString_I;
		}

		/// <summary>
		/// Setter path from Java for PinBlockString.
		/// </summary>
		static void n_SetPinBlockString_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PinBlockString = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getPinLengthFormat' and count(parameter)=0]"
		public virtual unsafe int PinLengthFormat {
			// Forwards to getPinLengthFormat and setPinLengthFormat without interpreting the
			// value.
			[Register ("getPinLengthFormat", "()I", "GetGetPinLengthFormatHandler")]
			get {
				const string __id = "getPinLengthFormat.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setPinLengthFormat' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setPinLengthFormat", "(I)V", "GetSetPinLengthFormat_IHandler")]
			set {
				const string __id = "setPinLengthFormat.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for PinLengthFormat.
		/// </summary>
		static Delegate GetGetPinLengthFormatHandler ()
		{
			if (cb_getPinLengthFormat == null)
				cb_getPinLengthFormat = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetPinLengthFormat);
			return cb_getPinLengthFormat;
		}

		static int n_GetPinLengthFormat (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PinLengthFormat;
		}

		static Delegate GetSetPinLengthFormat_IHandler ()
		{
			if (cb_setPinLengthFormat_I == null)
				cb_setPinLengthFormat_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetPinLengthFormat_I);
			return cb_setPinLengthFormat_I;
		}

		/// <summary>
		/// Setter path from Java for PinLengthFormat.
		/// </summary>
		static void n_SetPinLengthFormat_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PinLengthFormat = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getPinMaxExtraDigit' and count(parameter)=0]"
		public virtual unsafe int PinMaxExtraDigit {
			// Forwarded like the other int settings. Any limit on its value is not checked here.
			[Register ("getPinMaxExtraDigit", "()I", "GetGetPinMaxExtraDigitHandler")]
			get {
				const string __id = "getPinMaxExtraDigit.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setPinMaxExtraDigit' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setPinMaxExtraDigit", "(I)V", "GetSetPinMaxExtraDigit_IHandler")]
			set {
				const string __id = "setPinMaxExtraDigit.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for PinMaxExtraDigit.
		/// </summary>
		static Delegate GetGetPinMaxExtraDigitHandler ()
		{
			if (cb_getPinMaxExtraDigit == null)
				cb_getPinMaxExtraDigit = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetPinMaxExtraDigit);
			return cb_getPinMaxExtraDigit;
		}

		static int n_GetPinMaxExtraDigit (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PinMaxExtraDigit;
		}

		static Delegate GetSetPinMaxExtraDigit_IHandler ()
		{
			if (cb_setPinMaxExtraDigit_I == null)
				cb_setPinMaxExtraDigit_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetPinMaxExtraDigit_I);
			return cb_setPinMaxExtraDigit_I;
		}

		/// <summary>
		/// Setter path from Java for PinMaxExtraDigit.
		/// </summary>
		static void n_SetPinMaxExtraDigit_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PinMaxExtraDigit = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getTimeOut' and count(parameter)=0]"
		public virtual unsafe int TimeOut {
			// No unit is stated on this side. The value goes to Java unchanged, and zero or
			// negative values are not rejected here.
			[Register ("getTimeOut", "()I", "GetGetTimeOutHandler")]
			get {
				const string __id = "getTimeOut.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setTimeOut' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setTimeOut", "(I)V", "GetSetTimeOut_IHandler")]
			set {
				const string __id = "setTimeOut.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for TimeOut.
		/// </summary>
		static Delegate GetGetTimeOutHandler ()
		{
			if (cb_getTimeOut == null)
				cb_getTimeOut = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetTimeOut);
			return cb_getTimeOut;
		}

		static int n_GetTimeOut (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TimeOut;
		}

		static Delegate GetSetTimeOut_IHandler ()
		{
			if (cb_setTimeOut_I == null)
				cb_setTimeOut_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetTimeOut_I);
			return cb_setTimeOut_I;
		}

		/// <summary>
		/// Setter path from Java for TimeOut.
		/// </summary>
		static void n_SetTimeOut_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TimeOut = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getTimeOut2' and count(parameter)=0]"
		public virtual unsafe int TimeOut2 {
			// Separate from TimeOut, with its own Java methods, so each timeout must be set on its
			// own.
			[Register ("getTimeOut2", "()I", "GetGetTimeOut2Handler")]
			get {
				const string __id = "getTimeOut2.()I";
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setTimeOut2' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setTimeOut2", "(I)V", "GetSetTimeOut2_IHandler")]
			set {
				const string __id = "setTimeOut2.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Connector for TimeOut2.
		/// </summary>
		static Delegate GetGetTimeOut2Handler ()
		{
			if (cb_getTimeOut2 == null)
				cb_getTimeOut2 = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetTimeOut2);
			return cb_getTimeOut2;
		}

		static int n_GetTimeOut2 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TimeOut2;
		}

		static Delegate GetSetTimeOut2_IHandler ()
		{
			if (cb_setTimeOut2_I == null)
				cb_setTimeOut2_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetTimeOut2_I);
			return cb_setTimeOut2_I;
		}

		/// <summary>
		/// Setter path from Java for TimeOut2.
		/// </summary>
		static void n_SetTimeOut2_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TimeOut2 = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getData' and count(parameter)=0]"
		[Register ("getData", "()[B", "GetGetDataHandler")]
		public virtual unsafe byte[] GetData ()
		{
			// Signature ()[B, meaning no arguments and a byte array result.
			const string __id = "getData.()[B";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// GetArray copies the Java array's elements into a new managed byte[], and
			// TransferLocalRef releases the local reference. The caller owns that copy, so writing
			// to it does not change the Java object.
			return (byte[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		static Delegate GetGetDataHandler ()
		{
			if (cb_getData == null)
				cb_getData = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetData);
			return cb_getData;
		}

		/// <summary>
		/// Java-facing side of GetData. The managed result, possibly from an override, is copied
		/// into a new Java array whose reference is returned to Java.
		/// </summary>
		static IntPtr n_GetData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.GetData ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getTeoPrologue' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getTeoPrologue", "(I)I", "GetGetTeoPrologue_IHandler")]
		public virtual unsafe int GetTeoPrologue (int p0)
		{
			const string __id = "getTeoPrologue.(I)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			return __rm;
		}

		/// <summary>
		/// Connector for GetTeoPrologue, cached like the property connectors.
		/// </summary>
		static Delegate GetGetTeoPrologue_IHandler ()
		{
			if (cb_getTeoPrologue_I == null)
				cb_getTeoPrologue_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_GetTeoPrologue_I);
			return cb_getTeoPrologue_I;
		}

		/// <summary>
		/// Routes a Java call to the possibly overridden GetTeoPrologue and returns its int to
		/// Java.
		/// </summary>
		static int n_GetTeoPrologue_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GetTeoPrologue (p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setData' and count(parameter)=2 and parameter[1][@type='byte[]']]"
		[Register ("setData", "([BI)V", "GetSetData_arrayBIHandler")]
		public virtual unsafe void SetData (byte[] p0, int p1)
		{
			const string __id = "setData.([BI)V";
			// Java gets a copy of p0 as a new Java array, and p1 travels as a plain int beside it.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// After the call, the Java array is copied back into p0, so the caller sees any
				// change the Java method made. A null p0 skips this step and the delete.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}

				// Keeps p0 alive until the copy-back is done.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Connector for SetData. The arrayBI suffix mirrors the byte array and int parameters.
		/// </summary>
		static Delegate GetSetData_arrayBIHandler ()
		{
			if (cb_setData_arrayBI == null)
				cb_setData_arrayBI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_SetData_arrayBI);
			return cb_setData_arrayBI;
		}

		/// <summary>
		/// Java-to-managed direction of SetData, with the copying reversed.
		/// </summary>
		static void n_SetData_arrayBI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java array is copied into a managed byte[]. DoNotTransfer leaves the reference
			// in place, because it belongs to the Java caller.
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetData (p0, p1);
			// Writes back whatever the managed override changed in p0, so the Java caller sees the
			// updated contents, as it would after a Java-side call.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setTeoPrologue' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("setTeoPrologue", "(II)V", "GetSetTeoPrologue_IIHandler")]
		public virtual unsafe void SetTeoPrologue (int p0, int p1)
		{
			// Two int arguments in the order of the (II)V signature. Swapping them still compiles
			// but sends each value to the other parameter.
			const string __id = "setTeoPrologue.(II)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Connector for SetTeoPrologue, built on first request.
		/// </summary>
		static Delegate GetSetTeoPrologue_IIHandler ()
		{
			if (cb_setTeoPrologue_II == null)
				cb_setTeoPrologue_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_SetTeoPrologue_II);
			return cb_setTeoPrologue_II;
		}

		/// <summary>
		/// Routes a Java call to the possibly overridden SetTeoPrologue.
		/// </summary>
		static void n_SetTeoPrologue_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTeoPrologue (p0, p1);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='toByteArray' and count(parameter)=0]"
		[Register ("toByteArray", "()[B", "GetToByteArrayHandler")]
		public virtual unsafe byte[] ToByteArray ()
		{
			// Each call yields a new managed copy of the Java result. A result taken earlier
			// therefore does not follow later property changes, and ToByteArray must be called
			// again after changing settings.
			const string __id = "toByteArray.()[B";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// Same conversion as GetData: the elements are copied and the local reference is
			// released.
			return (byte[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		/// <summary>
		/// Connector for ToByteArray, cached after the first request.
		/// </summary>
		static Delegate GetToByteArrayHandler ()
		{
			if (cb_toByteArray == null)
				cb_toByteArray = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToByteArray);
			return cb_toByteArray;
		}

		/// <summary>
		/// Java-facing side of ToByteArray. A managed override decides the bytes that Java callers
		/// receive.
		/// </summary>
		static IntPtr n_ToByteArray (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed result is copied into a new Java array, and its reference is handed back
			// to Java.
			return JNIEnv.NewArray (__this.ToByteArray ());
		}

	}
}
