/*
 * Wraps a Java reader class so managed code can call it over JNI, and so Java can call back into
 * managed overrides. Each public member packs its arguments into JNI argument values and invokes
 * the Java method through the shared static _members table, keyed by a name-plus-signature id. It
 * then turns the returned reference into a managed string, byte array or peer object and releases
 * that reference. The cb_ delegates, their Get…Handler accessors and the n_ methods handle the
 * reverse direction: they find the managed peer for the Java object, convert its arguments and
 * call the virtual member. The StateChange event keeps one listener object registered with Java,
 * and that object turns each onStateChange call into a StateChangeEventArgs.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Ralnono.Smartcard {
	/// <java-name>
	/// com/ralnono/smartcard/Reader
	/// </java-name>
	[global::Android.Runtime.Register ("com/ralnono/smartcard/Reader", DoNotGenerateAcw=true)]
	public class Reader : global::Java.Lang.Object {
		/// <java-name>
		/// CARD_ABSENT
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_ABSENT")]
		public const int CardAbsent = (int) 1;

		/// <java-name>
		/// CARD_COLD_RESET
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_COLD_RESET")]
		public const int CardColdReset = (int) 1;

		/// <java-name>
		/// CARD_NEGOTIABLE
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_NEGOTIABLE")]
		public const int CardNegotiable = (int) 5;

		/// <java-name>
		/// CARD_POWERED
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_POWERED")]
		public const int CardPowered = (int) 4;

		/// <java-name>
		/// CARD_POWER_DOWN
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_POWER_DOWN")]
		public const int CardPowerDown = (int) 0;

		/// <java-name>
		/// CARD_PRESENT
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_PRESENT")]
		public const int CardPresent = (int) 2;

		/// <java-name>
		/// CARD_SPECIFIC
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_SPECIFIC")]
		public const int CardSpecific = (int) 6;

		/// <java-name>
		/// CARD_SWALLOWED
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_SWALLOWED")]
		public const int CardSwallowed = (int) 3;

		/// <java-name>
		/// CARD_UNKNOWN
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_UNKNOWN")]
		public const int CardUnknown = (int) 0;

		/// <java-name>
		/// CARD_WARM_RESET
		/// </java-name>
		[global::Android.Runtime.Register ("CARD_WARM_RESET")]
		public const int CardWarmReset = (int) 2;

		/// <java-name>
		/// IOCTL_ACR128_READER_COMMAND
		/// </java-name>
		[global::Android.Runtime.Register ("IOCTL_ACR128_READER_COMMAND")]
		public const int IoctlAcr128ReaderCommand = (int) 2079;

		/// <java-name>
		/// IOCTL_ACR83_DISPLAY_LCD_MESSAGE
		/// </java-name>
		[global::Android.Runtime.Register ("IOCTL_ACR83_DISPLAY_LCD_MESSAGE")]
		public const int IoctlAcr83DisplayLcdMessage = (int) 2079;

		/// <java-name>
		/// IOCTL_ACR83_GET_FIRMWARE_VERSION
		/// </java-name>
		[global::Android.Runtime.Register ("IOCTL_ACR83_GET_FIRMWARE_VERSION")]
		public const int IoctlAcr83GetFirmwareVersion = (int) 2078;

		/// <java-name>
		/// IOCTL_ACR83_READ_KEY
		/// </java-name>
		[global::Android.Runtime.Register ("IOCTL_ACR83_READ_KEY")]
		public const int IoctlAcr83ReadKey = (int) 2080;

		/// <java-name>
		/// IOCTL_CCID_ESCAPE
		/// </java-name>
		[global::Android.Runtime.Register ("IOCTL_CCID_ESCAPE")]
		public const int IoctlCcidEscape = (int) 3500;

		/// <java-name>
		/// IOCTL_GET_FEATURE_REQUEST
		/// </java-name>
		[global::Android.Runtime.Register ("IOCTL_GET_FEATURE_REQUEST")]
		public const int IoctlGetFeatureRequest = (int) 3400;

		/// <java-name>
		/// PROTOCOL_DEFAULT
		/// </java-name>
		[global::Android.Runtime.Register ("PROTOCOL_DEFAULT")]
		public const int ProtocolDefault = (int) -2147483648;

		/// <java-name>
		/// PROTOCOL_OPTIMAL
		/// </java-name>
		[global::Android.Runtime.Register ("PROTOCOL_OPTIMAL")]
		public const int ProtocolOptimal = (int) 0;

		/// <java-name>
		/// PROTOCOL_RAW
		/// </java-name>
		[global::Android.Runtime.Register ("PROTOCOL_RAW")]
		public const int ProtocolRaw = (int) 65536;

		/// <java-name>
		/// PROTOCOL_T0
		/// </java-name>
		[global::Android.Runtime.Register ("PROTOCOL_T0")]
		public const int ProtocolT0 = (int) 1;

		/// <java-name>
		/// PROTOCOL_T1
		/// </java-name>
		[global::Android.Runtime.Register ("PROTOCOL_T1")]
		public const int ProtocolT1 = (int) 2;

		/// <java-name>
		/// PROTOCOL_TX
		/// </java-name>
		[global::Android.Runtime.Register ("PROTOCOL_TX")]
		public const int ProtocolTx = (int) 3;

		/// <java-name>
		/// PROTOCOL_UNDEFINED
		/// </java-name>
		[global::Android.Runtime.Register ("PROTOCOL_UNDEFINED")]
		public const int ProtocolUndefined = (int) 0;

		/// <summary>
		/// Resolves the Java class handle from the static _members table. The new modifier hides
		/// the base member of the same name, so code in this type sees the reader class rather than
		/// the base class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Every instance resolves its method ids against the one static table declared at the end
		/// of the class, so the id strings below must match the Java signatures exactly.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// managed type this wrapper stands for. The base uses them to tell an instance of exactly
		/// this type apart from a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Returns the managed type recorded in _members, which is typeof(Reader).
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists. The transfer value says
		/// whether this wrapper takes over the incoming reference or leaves it with the caller.
		/// </summary>
		protected Reader (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <java-name>
		/// &lt;init&gt;
		/// </java-name>
		[global::Android.Runtime.Register (".ctor", "(Landroid/hardware/usb/UsbManager;)V", "")]
		public unsafe Reader (global::Android.Hardware.Usb.UsbManager p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already non-zero only when the Java object exists and this managed peer is
			// being attached to it. Creating a second Java object here would leave the first one
			// without its managed peer.
			if (Handle != IntPtr.Zero)
				return;

			// Creation takes two steps. StartCreateInstance allocates the Java object for the
			// runtime type, so a managed subclass gets its matching Java subclass. SetHandle then
			// takes over the local reference, and FinishCreateInstance runs the Java constructor
			// with the same arguments.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null UsbManager is passed to Java as a null reference rather than causing a
				// managed exception here.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/hardware/usb/UsbManager;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/hardware/usb/UsbManager;)V", this, __args);
			} finally {
				// Keeps p0's managed peer reachable until the Java constructor has returned, so
				// its handle cannot be collected while Java still reads it.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Each cb_ field caches the delegate the runtime registers for one Java method. It is
		/// created on first request and then reused.
		/// </summary>
		static Delegate cb_getDevice;
		static Delegate GetGetDeviceHandler ()
		{
			if (cb_getDevice == null)
				cb_getDevice = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDevice);
			return cb_getDevice;
		}

		/// <summary>
		/// Called from Java when getDevice is dispatched to a managed subclass. DoNotTransfer is
		/// used because the reference to this belongs to the Java caller.
		/// </summary>
		static IntPtr n_GetDevice (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle hands Java a fresh local reference to the device, which Java's own
			// frame then owns.
			return JNIEnv.ToLocalJniHandle (__this.Device);
		}

		/// <summary>
		/// Reads the device from the Java object on every access; nothing is cached on the managed
		/// side.
		/// </summary>
		public virtual unsafe global::Android.Hardware.Usb.UsbDevice Device {
			/// <java-name>
			/// getDevice
			/// </java-name>
			[global::Android.Runtime.Register ("getDevice", "()Landroid/hardware/usb/UsbDevice;", "GetGetDeviceHandler")]
			get {
				// The id joins the Java method name and its JNI signature. _members uses it to
				// look up and cache the method id on first use.
				const string __id = "getDevice.()Landroid/hardware/usb/UsbDevice;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef makes GetObject take over and free the local reference that the
				// call returned. It returns the existing peer if there is one, otherwise a new
				// wrapper.
				return global::Java.Lang.Object.GetObject<global::Android.Hardware.Usb.UsbDevice> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_isOpened;
		static Delegate GetIsOpenedHandler ()
		{
			if (cb_isOpened == null)
				cb_isOpened = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsOpened);
			return cb_isOpened;
		}

		/// <summary>
		/// Forwards a Java isOpened call to the managed property, so an override of IsOpened
		/// answers for Java callers too.
		/// </summary>
		static bool n_IsOpened (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsOpened;
		}

		public virtual unsafe bool IsOpened {
			/// <java-name>
			/// isOpened
			/// </java-name>
			[global::Android.Runtime.Register ("isOpened", "()Z", "GetIsOpenedHandler")]
			get {
				const string __id = "isOpened.()Z";
				// The JNI boolean is returned directly with no reference to release.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			}
		}

		static Delegate cb_getNumSlots;
		static Delegate GetGetNumSlotsHandler ()
		{
			if (cb_getNumSlots == null)
				cb_getNumSlots = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetNumSlots);
			return cb_getNumSlots;
		}

		/// <summary>
		/// Forwards getNumSlots from Java to the possibly overridden managed NumSlots property.
		/// </summary>
		static int n_GetNumSlots (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NumSlots;
		}

		public virtual unsafe int NumSlots {
			/// <java-name>
			/// getNumSlots
			/// </java-name>
			[global::Android.Runtime.Register ("getNumSlots", "()I", "GetGetNumSlotsHandler")]
			get {
				const string __id = "getNumSlots.()I";
				// Returns the Java int unchanged; no range check is made here.
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		static Delegate cb_getReaderName;
		static Delegate GetGetReaderNameHandler ()
		{
			if (cb_getReaderName == null)
				cb_getReaderName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetReaderName);
			return cb_getReaderName;
		}

		static IntPtr n_GetReaderName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Turns the managed string into a new Java string for the Java caller.
			return JNIEnv.NewString (__this.ReaderName);
		}

		public virtual unsafe string ReaderName {
			/// <java-name>
			/// getReaderName
			/// </java-name>
			[global::Android.Runtime.Register ("getReaderName", "()Ljava/lang/String;", "GetGetReaderNameHandler")]
			get {
				const string __id = "getReaderName.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString copies the Java string into a managed string and frees the returned
				// local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_close;
		static Delegate GetCloseHandler ()
		{
			if (cb_close == null)
				cb_close = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Close);
			return cb_close;
		}

		/// <summary>
		/// Forwards a Java close call to the managed Close, which may be overridden.
		/// </summary>
		static void n_Close (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Close ();
		}

		/// <java-name>
		/// close
		/// </java-name>
		[global::Android.Runtime.Register ("close", "()V", "GetCloseHandler")]
		public virtual unsafe void Close ()
		{
			const string __id = "close.()V";
			// A void call; any exception thrown on the Java side reaches the managed caller.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}
		static Delegate cb_control_IIarrayBIarrayBI;
		static Delegate GetControl_IIarrayBIarrayBIHandler ()
		{
			if (cb_control_IIarrayBIarrayBI == null)
				cb_control_IIarrayBIarrayBI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIILILI_I) n_Control_IIarrayBIarrayBI);
			return cb_control_IIarrayBIarrayBI;
		}

		/// <summary>
		/// Java can call control on a managed subclass. Both Java byte arrays are copied into new
		/// managed arrays before the override runs.
		/// </summary>
		static int n_Control_IIarrayBIarrayBI (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2, int p3, IntPtr native_p4, int p5)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p2 = (byte[]) JNIEnv.GetArray (native_p2, JniHandleOwnership.DoNotTransfer, typeof (byte));
			byte[] p4 = (byte[]) JNIEnv.GetArray (native_p4, JniHandleOwnership.DoNotTransfer, typeof (byte));
			int __ret = __this.Control (p0, p1, p2, p3, p4, p5);
			// Copies the managed arrays back into the Java arrays, so bytes written by the
			// override reach the Java caller. A null array is skipped because there is nothing to
			// copy.
			if (p2 != null)
				JNIEnv.CopyArray (p2, native_p2);
			if (p4 != null)
				JNIEnv.CopyArray (p4, native_p4);
			return __ret;
		}

		/// <java-name>
		/// control
		/// </java-name>
		[global::Android.Runtime.Register ("control", "(II[BI[BI)I", "GetControl_IIarrayBIarrayBIHandler")]
		public virtual unsafe int Control (int p0, int p1, byte[] p2, int p3, byte[] p4, int p5)
		{
			// Managed arrays cannot be handed to Java directly, so NewArray makes Java copies of
			// p2 and p4. Writes made by Java land only in these copies until the finally block.
			IntPtr native_p2 = JNIEnv.NewArray (p2);
			IntPtr native_p4 = JNIEnv.NewArray (p4);
			// Only the two array arguments are converted; p0, p1, p3 and p5 pass through as plain
			// Java ints.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (native_p2);
				__args [3] = new JniArgumentValue (p3);
				__args [4] = new JniArgumentValue (native_p4);
				__args [5] = new JniArgumentValue (p5);
				const string __id = "control.(II[BI[BI)I";
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			} finally {
				// The finally block runs even when the Java call throws. It copies each Java array
				// back into its managed array and deletes the local reference. Example: p4 is 10
				// bytes and Java writes 4 of them. The first 4 bytes of p4 change, and the other 6
				// keep the values they had when copied in.
				if (p2 != null) {
					JNIEnv.CopyArray (native_p2, p2);
					JNIEnv.DeleteLocalRef (native_p2);
				}
				if (p4 != null) {
					JNIEnv.CopyArray (native_p4, p4);
					JNIEnv.DeleteLocalRef (native_p4);
				}
				// Keeps both arrays reachable until the copy-back has finished.
				global::System.GC.KeepAlive (p2);
				global::System.GC.KeepAlive (p4);
			}
		}

		static Delegate cb_getAtr_I;
		static Delegate GetGetAtr_IHandler ()
		{
			if (cb_getAtr_I == null)
				cb_getAtr_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_GetAtr_I);
			return cb_getAtr_I;
		}

		/// <summary>
		/// Converts the managed result of an overridden GetAtr into a new Java byte array for the
		/// Java caller.
		/// </summary>
		static IntPtr n_GetAtr_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.GetAtr (p0));
		}

		/// <java-name>
		/// getAtr
		/// </java-name>
		[global::Android.Runtime.Register ("getAtr", "(I)[B", "GetGetAtr_IHandler")]
		public virtual unsafe byte[] GetAtr (int p0)
		{
			// p0 goes to Java as an int. The result comes back as a new managed byte array copied
			// from the Java one.
			const string __id = "getAtr.(I)[B";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// TransferLocalRef frees the returned Java array once its contents have been copied
			// into the managed array.
			return (byte[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		static Delegate cb_getProtocol_I;
		static Delegate GetGetProtocol_IHandler ()
		{
			if (cb_getProtocol_I == null)
				cb_getProtocol_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_GetProtocol_I);
			return cb_getProtocol_I;
		}

		/// <summary>
		/// Forwards Java getProtocol calls to the managed virtual method, passing p0 through
		/// unchanged.
		/// </summary>
		static int n_GetProtocol_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GetProtocol (p0);
		}

		/// <java-name>
		/// getProtocol
		/// </java-name>
		[global::Android.Runtime.Register ("getProtocol", "(I)I", "GetGetProtocol_IHandler")]
		public virtual unsafe int GetProtocol (int p0)
		{
			const string __id = "getProtocol.(I)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// The Java int result is returned as is; no mapping to the Protocol constants is done
			// here.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		static Delegate cb_getState_I;
		static Delegate GetGetState_IHandler ()
		{
			if (cb_getState_I == null)
				cb_getState_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_GetState_I);
			return cb_getState_I;
		}

		/// <summary>
		/// Forwards Java getState calls to the managed virtual method.
		/// </summary>
		static int n_GetState_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GetState (p0);
		}

		/// <java-name>
		/// getState
		/// </java-name>
		[global::Android.Runtime.Register ("getState", "(I)I", "GetGetState_IHandler")]
		public virtual unsafe int GetState (int p0)
		{
			const string __id = "getState.(I)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// The result is the Java int unchanged; callers compare it against the Card constants
			// themselves.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		static Delegate cb_isSupported_Landroid_hardware_usb_UsbDevice_;
		static Delegate GetIsSupported_Landroid_hardware_usb_UsbDevice_Handler ()
		{
			if (cb_isSupported_Landroid_hardware_usb_UsbDevice_ == null)
				cb_isSupported_Landroid_hardware_usb_UsbDevice_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_IsSupported_Landroid_hardware_usb_UsbDevice_);
			return cb_isSupported_Landroid_hardware_usb_UsbDevice_;
		}

		/// <summary>
		/// Wraps the Java device reference in a managed peer without taking ownership, then asks
		/// the managed IsSupported.
		/// </summary>
		static bool n_IsSupported_Landroid_hardware_usb_UsbDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Hardware.Usb.UsbDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Hardware.Usb.UsbDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.IsSupported (p0);
		}

		/// <java-name>
		/// isSupported
		/// </java-name>
		[global::Android.Runtime.Register ("isSupported", "(Landroid/hardware/usb/UsbDevice;)Z", "GetIsSupported_Landroid_hardware_usb_UsbDevice_Handler")]
		public virtual unsafe bool IsSupported (global::Android.Hardware.Usb.UsbDevice p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null device becomes a null Java reference, and Java decides how to treat it.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				const string __id = "isSupported.(Landroid/hardware/usb/UsbDevice;)Z";
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
			} finally {
				// Keeps the device peer alive until the Java call has returned.
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate cb_open_Landroid_hardware_usb_UsbDevice_;
		static Delegate GetOpen_Landroid_hardware_usb_UsbDevice_Handler ()
		{
			if (cb_open_Landroid_hardware_usb_UsbDevice_ == null)
				cb_open_Landroid_hardware_usb_UsbDevice_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Open_Landroid_hardware_usb_UsbDevice_);
			return cb_open_Landroid_hardware_usb_UsbDevice_;
		}

		/// <summary>
		/// Forwards a Java open call to the managed Open, wrapping the device reference without
		/// taking ownership of it.
		/// </summary>
		static void n_Open_Landroid_hardware_usb_UsbDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Hardware.Usb.UsbDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Hardware.Usb.UsbDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Open (p0);
		}

		/// <java-name>
		/// open
		/// </java-name>
		[global::Android.Runtime.Register ("open", "(Landroid/hardware/usb/UsbDevice;)V", "GetOpen_Landroid_hardware_usb_UsbDevice_Handler")]
		public virtual unsafe void Open (global::Android.Hardware.Usb.UsbDevice p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The device is passed by its existing handle; no new Java object is created for
				// it.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				const string __id = "open.(Landroid/hardware/usb/UsbDevice;)V";
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		static Delegate cb_power_II;
		static Delegate GetPower_IIHandler ()
		{
			if (cb_power_II == null)
				cb_power_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_L) n_Power_II);
			return cb_power_II;
		}

		/// <summary>
		/// Converts the byte array returned by the managed Power override into a Java array for the
		/// caller.
		/// </summary>
		static IntPtr n_Power_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.Power (p0, p1));
		}

		/// <java-name>
		/// power
		/// </java-name>
		[global::Android.Runtime.Register ("power", "(II)[B", "GetPower_IIHandler")]
		public virtual unsafe byte[] Power (int p0, int p1)
		{
			// Both ints go to Java by value. The returned Java byte array is copied into a new
			// managed array and its local reference freed.
			const string __id = "power.(II)[B";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return (byte[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		static Delegate cb_setOnStateChangeListener_Lcom_ralnono_smartcard_Reader_OnStateChangeListener_;
		static Delegate GetSetOnStateChangeListener_Lcom_ralnono_smartcard_Reader_OnStateChangeListener_Handler ()
		{
			if (cb_setOnStateChangeListener_Lcom_ralnono_smartcard_Reader_OnStateChangeListener_ == null)
				cb_setOnStateChangeListener_Lcom_ralnono_smartcard_Reader_OnStateChangeListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetOnStateChangeListener_Lcom_ralnono_smartcard_Reader_OnStateChangeListener_);
			return cb_setOnStateChangeListener_Lcom_ralnono_smartcard_Reader_OnStateChangeListener_;
		}

		/// <summary>
		/// Wraps the Java listener reference as the managed interface, using the Invoker when it
		/// has no managed peer, and passes it to the managed setter.
		/// </summary>
		static void n_SetOnStateChangeListener_Lcom_ralnono_smartcard_Reader_OnStateChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListener p0 = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnStateChangeListener (p0);
		}

		/// <summary>
		/// Holds the listener object that the StateChange event installed. It is held weakly, so
		/// this field alone does not keep it alive; the Java reader's reference to it does.
		/// </summary>
		System.WeakReference weak_implementor_SetOnStateChangeListener;

		/// <java-name>
		/// setOnStateChangeListener
		/// </java-name>
		[global::Android.Runtime.Register ("setOnStateChangeListener", "(Lcom/ralnono/smartcard/Reader$OnStateChangeListener;)V", "GetSetOnStateChangeListener_Lcom_ralnono_smartcard_Reader_OnStateChangeListener_Handler")]
		public virtual unsafe void SetOnStateChangeListener (global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListener p0)
		{
			// This is the one listener slot that the StateChange event also writes through.
			// Passing another listener here displaces the event's listener on the Java side.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Null clears the listener on the Java side; the remove accessor of StateChange
				// relies on this.
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				const string __id = "setOnStateChangeListener.(Lcom/ralnono/smartcard/Reader$OnStateChangeListener;)V";
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		static Delegate cb_setProtocol_II;
		static Delegate GetSetProtocol_IIHandler ()
		{
			if (cb_setProtocol_II == null)
				cb_setProtocol_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_I) n_SetProtocol_II);
			return cb_setProtocol_II;
		}

		/// <summary>
		/// Forwards Java setProtocol calls to the managed virtual method with both ints unchanged.
		/// </summary>
		static int n_SetProtocol_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SetProtocol (p0, p1);
		}

		/// <java-name>
		/// setProtocol
		/// </java-name>
		[global::Android.Runtime.Register ("setProtocol", "(II)I", "GetSetProtocol_IIHandler")]
		public virtual unsafe int SetProtocol (int p0, int p1)
		{
			const string __id = "setProtocol.(II)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			// Returns the Java int result unchanged.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		static Delegate cb_transmit_IarrayBIarrayBI;
		static Delegate GetTransmit_IarrayBIarrayBIHandler ()
		{
			if (cb_transmit_IarrayBIarrayBI == null)
				cb_transmit_IarrayBIarrayBI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILILI_I) n_Transmit_IarrayBIarrayBI);
			return cb_transmit_IarrayBIarrayBI;
		}

		/// <summary>
		/// Like the control callback: the Java arrays are copied into new managed arrays, and the
		/// override's writes are copied back afterwards.
		/// </summary>
		static int n_Transmit_IarrayBIarrayBI (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, int p2, IntPtr native_p3, int p4)
		{
			global::Com.Ralnono.Smartcard.Reader __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p1 = (byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (byte));
			byte[] p3 = (byte[]) JNIEnv.GetArray (native_p3, JniHandleOwnership.DoNotTransfer, typeof (byte));
			int __ret = __this.Transmit (p0, p1, p2, p3, p4);
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_p1);
			if (p3 != null)
				JNIEnv.CopyArray (p3, native_p3);
			return __ret;
		}

		/// <java-name>
		/// transmit
		/// </java-name>
		[global::Android.Runtime.Register ("transmit", "(I[BI[BI)I", "GetTransmit_IarrayBIarrayBIHandler")]
		public virtual unsafe int Transmit (int p0, byte[] p1, int p2, byte[] p3, int p4)
		{
			// p1 and p3 are copied into new Java arrays, because Java cannot use managed arrays in
			// place. Writes made by the Java side land in those copies first.
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			IntPtr native_p3 = JNIEnv.NewArray (p3);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (native_p1);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (native_p3);
				__args [4] = new JniArgumentValue (p4);
				const string __id = "transmit.(I[BI[BI)I";
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			} finally {
				// Runs even if transmit throws. Each non-null array gets the Java array's contents
				// copied back, so a response that Java wrote into p3 shows up in the caller's
				// array. Then the local reference is deleted.
				if (p1 != null) {
					JNIEnv.CopyArray (native_p1, p1);
					JNIEnv.DeleteLocalRef (native_p1);
				}
				if (p3 != null) {
					JNIEnv.CopyArray (native_p3, p3);
					JNIEnv.DeleteLocalRef (native_p3);
				}
				// Keeps both arrays reachable until the copy-back is complete.
				global::System.GC.KeepAlive (p1);
				global::System.GC.KeepAlive (p3);
			}
		}
		/// <summary>
		/// The first subscription creates the listener object, registers it through
		/// SetOnStateChangeListener and stores it in the weak field. Every subscription then adds
		/// its handler to that object. Example: two subscriptions give one Java listener with two
		/// handlers.
		/// </summary>
		public event global::System.EventHandler<StateChangeEventArgs> StateChange {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListener, global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListenerImplementor>(
						ref weak_implementor_SetOnStateChangeListener,
						__CreateIOnStateChangeListenerImplementor,
						SetOnStateChangeListener,
						h => h.Handler += value);
			}
			// Removes the handler. Once __IsEmpty reports that no handlers remain, the listener is
			// cleared on the Java side with SetOnStateChangeListener(null).
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListener, global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListenerImplementor>(
						ref weak_implementor_SetOnStateChangeListener,
						global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListenerImplementor.__IsEmpty,
						__v => SetOnStateChangeListener (null),
						h => h.Handler -= value);
			}
		}

		/// <summary>
		/// Passes this Reader as the sender, so event handlers receive the Reader as their sender
		/// argument.
		/// </summary>
		IOnStateChangeListenerImplementor __CreateIOnStateChangeListenerImplementor () {return new IOnStateChangeListenerImplementor (this);}

		/// <summary>
		/// The shared table that caches the Java class and method ids for every member above.
		/// Because it is a static readonly field, it is set before any member can use it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/ralnono/smartcard/Reader", typeof (Reader));

		/// <java-name>
		/// com/ralnono/smartcard/Reader$OnStateChangeListener
		/// </java-name>
		[global::Android.Runtime.Register ("com/ralnono/smartcard/Reader$OnStateChangeListener", DoNotGenerateAcw=true)]
		internal class IOnStateChangeListenerInvoker : global::Java.Lang.Object, IOnStateChangeListener {
			
			/// <summary>
			/// The class of the Java listener interface. Validate checks incoming objects against
			/// it.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Returns the interface's table, which is separate from the Reader table.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Unlike in Reader, this returns the runtime class of the wrapped object, read in the
			/// constructor, rather than the interface class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// A global reference to the wrapped object's actual class. It is created in the
			/// constructor, used to look up the method id, and freed in Dispose.
			/// </summary>
			IntPtr class_ref;
			
			/// <summary>
			/// Returns the existing managed peer for the handle, or wraps it. The transfer value
			/// decides whether the reference is taken over.
			/// </summary>
			public static IOnStateChangeListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IOnStateChangeListener> (handle, transfer);
			}
			
			/// <summary>
			/// Validate runs before the base constructor takes the handle. An object that does not
			/// implement the listener interface is rejected with InvalidCastException before any
			/// wrapper owns it.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
							JNIEnv.GetClassNameFromInstance (handle), "com.ralnono.smartcard.Reader.OnStateChangeListener"));
				return handle;
			}
			
			/// <summary>
			/// Deletes the global class reference at most once. It is zeroed after deletion, so a
			/// second Dispose does not delete it again, and then base disposal runs.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}
			
			/// <summary>
			/// GetObjectClass returns a local reference that lasts only for the current JNI frame.
			/// It is promoted to a global reference so class_ref stays valid, and the local one is
			/// deleted.
			/// </summary>
			public IOnStateChangeListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// The delegate that Java's onStateChange uses when the listener is a managed
			/// implementation, named in the interface's Register attribute below.
			/// </summary>
			static Delegate cb_onStateChange_III;
			static Delegate GetOnStateChange_IIIHandler ()
			{
				if (cb_onStateChange_III == null)
					cb_onStateChange_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIII_V) n_OnStateChange_III);
				return cb_onStateChange_III;
			}

			/// <summary>
			/// Finds the managed listener for the Java object and forwards the three ints in the
			/// same order.
			/// </summary>
			static void n_OnStateChange_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
			{
				global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListener __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.Reader.IOnStateChangeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnStateChange (p0, p1, p2);
			}

			/// <summary>
			/// The method id is resolved against the actual class on the first call and then reused
			/// for this instance.
			/// </summary>
			IntPtr id_onStateChange_III;
			public unsafe void OnStateChange (int p0, int p1, int p2)
			{
				if (id_onStateChange_III == IntPtr.Zero)
					id_onStateChange_III = JNIEnv.GetMethodID (class_ref, "onStateChange", "(III)V");
				// Packs the three ints and calls onStateChange on the wrapped Java object.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onStateChange_III, __args);
			}
			/// <summary>
			/// Keyed to the listener interface's Java name and to this invoker type.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/ralnono/smartcard/Reader$OnStateChangeListener", typeof (IOnStateChangeListenerInvoker));
		}
		
		/// <summary>
		/// Carries the three ints from onStateChange unchanged and in the same order as P0, P1 and
		/// P2. It cannot be changed after construction.
		/// </summary>
		public class StateChangeEventArgs : global::System.EventArgs {
		
			public StateChangeEventArgs (int p0, int p1, int p2)
			{
				this.p0 = p0;
				this.p1 = p1;
				this.p2 = p2;
			}
		
			int p0;
			public int P0 {
				get { return p0; }
			}
		
			int p1;
			public int P1 {
				get { return p1; }
			}
		
			int p2;
			public int P2 {
				get { return p2; }
			}
		}
		
		/// <summary>
		/// The Java-side listener object that the StateChange event registers. Java calls its
		/// onStateChange, and that call is forwarded to Handler.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/ralnono/smartcard/Reader_OnStateChangeListenerImplementor")]
		internal sealed class IOnStateChangeListenerImplementor : global::Java.Lang.Object, IOnStateChangeListener {
		
			object sender;
		
			/// <summary>
			/// StartCreateInstance creates the Java object with its no-argument constructor and the
			/// base takes over the local reference. FinishCreateInstance then runs that constructor
			/// before sender is stored.
			/// </summary>
			public IOnStateChangeListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/ralnono/smartcard/Reader_OnStateChangeListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}
		
#pragma warning disable 0649
			public System.EventHandler<Com.Ralnono.Smartcard.Reader.StateChangeEventArgs> Handler;
#pragma warning restore 0649
		
			public void OnStateChange (int p0, int p1, int p2)
			{
				// Copied into a local first, so a handler removed between the null check and the
				// call cannot leave a null delegate to invoke.
				var __h = Handler;
				if (__h != null)
					__h (sender, new StateChangeEventArgs (p0, p1, p2));
			}
		
			/// <summary>
			/// True once every handler is removed; the remove accessor then unregisters this object
			/// from Java.
			/// </summary>
			internal static bool __IsEmpty (IOnStateChangeListenerImplementor value)
			{
				return value.Handler == null;
			}
		}
		
		/// <summary>
		/// The Register attribute names IOnStateChangeListenerInvoker as the wrapper used for Java
		/// listener objects that have no managed peer.
		/// </summary>
		[global::Android.Runtime.Register ("com/ralnono/smartcard/Reader$OnStateChangeListener", "", "Com.Ralnono.Smartcard.Reader/IOnStateChangeListenerInvoker")]
		public interface IOnStateChangeListener : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
			/// <java-name>
			/// onStateChange
			/// </java-name>
			[global::Android.Runtime.Register ("onStateChange", "(III)V", "GetOnStateChange_IIIHandler:Com.Ralnono.Smartcard.Reader/IOnStateChangeListenerInvoker, ralnono.library")]
			void OnStateChange (int p0, int p1, int p2);
		}
	}
}
