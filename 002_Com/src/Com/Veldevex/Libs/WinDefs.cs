/*
 * Mirrors a Java class of card-reader constants for managed callers in two ways. Plain literal
 * values are declared as C# constants. The reader attribute, control and performance codes are
 * instead read on demand from the Java class's static fields through JNI. Every static getter and
 * the instance plumbing share one JniPeerMembers table, built once for the Java class, which
 * resolves field names and holds the class reference. Constants need no Java runtime work at all,
 * whereas each getter crosses into Java on every read; the instance members exist only so the type
 * can act as a Java.Lang.Object peer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;

namespace Com.Veldevex.Libs
{
    /// <summary>
    /// Binds this type to the named Java class. DoNotGenerateAcw stops the build from emitting a
    /// Java wrapper for it, so that Java class must already exist in the bound library or every JNI
    /// lookup below fails.
    /// </summary>
    [Register("com/veldevex/libs/WinDefs", DoNotGenerateAcw = true)]
    public class WinDefs : Java.Lang.Object
    {
        /// <summary>
        /// Every const here is compiled into each calling assembly as a literal, so changing a
        /// value here has no effect on callers until they are rebuilt as well.
        /// </summary>
        [Register("INFINITE")]
        public const long Infinite = -1L;

        [Register("LibraryVersion")]
        public const int LibraryVersion = 1;

        /// <summary>
        /// Card status values run 1 to 6 with Unknown as 0, one after another rather than as bit
        /// flags, so compare them with == and not with a mask. Values also repeat across groups:
        /// Swallowed, EjectCard and ShareDirect are all 3, so a bare int only has meaning once its
        /// group is known.
        /// </summary>
        [Register("SCARD_ABSENT")]
        public const int ScardAbsent = 1;

        [Register("SCARD_EJECT_CARD")]
        public const int ScardEjectCard = 3;

        /// <summary>
        /// Disposition values are sequential, 0 to 3: Leave, Reset, Unpower and Eject. Like the
        /// status values, they are single choices and not flags to be combined.
        /// </summary>
        [Register("SCARD_LEAVE_CARD")]
        public const int ScardLeaveCard = 0;

        [Register("SCARD_NEGOTIABLE")]
        public const int ScardNegotiable = 5;

        [Register("SCARD_POWERED")]
        public const int ScardPowered = 4;

        [Register("SCARD_PRESENT")]
        public const int ScardPresent = 2;

        /// <summary>
        /// Protocol values are bit masks. T0 is 1, T1 is 2 and Tx is 3, which is 1 | 2, so (mask
        /// &amp; ScardProtocolT1) != 0 tests for T1 in either T1 or Tx, and Raw is bit 16, 65536.
        /// Default is -2147483648, which equals int.MinValue, so it survives a cast to int
        /// unchanged and as a 32-bit pattern has only the top bit set.
        /// </summary>
        [Register("SCARD_PROTOCOL_DEFAULT")]
        public const long ScardProtocolDefault = -2147483648L;

        /// <summary>
        /// Optimal and Undefined are both 0, so a 0 reads as either name. Any &amp; test against 0
        /// is always false, so these two can only be checked with ==.
        /// </summary>
        [Register("SCARD_PROTOCOL_OPTIMAL")]
        public const long ScardProtocolOptimal = 0L;

        [Register("SCARD_PROTOCOL_RAW")]
        public const long ScardProtocolRaw = 65536L;

        [Register("SCARD_PROTOCOL_T0")]
        public const long ScardProtocolT0 = 1L;

        [Register("SCARD_PROTOCOL_T1")]
        public const long ScardProtocolT1 = 2L;

        [Register("SCARD_PROTOCOL_TX")]
        public const long ScardProtocolTx = 3L;

        [Register("SCARD_PROTOCOL_UNDEFINED")]
        public const long ScardProtocolUndefined = 0L;

        [Register("SCARD_RESET_CARD")]
        public const int ScardResetCard = 1;

        /// <summary>
        /// Sharing modes are sequential, 1 to 3, and are passed as one choice, not OR-ed together.
        /// </summary>
        [Register("SCARD_SHARE_DIRECT")]
        public const int ScardShareDirect = 3;

        [Register("SCARD_SHARE_EXCLUSIVE")]
        public const int ScardShareExclusive = 1;

        [Register("SCARD_SHARE_SHARED")]
        public const int ScardShareShared = 2;

        [Register("SCARD_SPECIFIC")]
        public const int ScardSpecific = 6;

        /// <summary>
        /// Reader state flags are distinct powers of two, from 1 for Ignore up to 1024 for
        /// Unpowered, so they combine with |. For example, a reader reporting Changed and Present
        /// gives 2 | 32 = 34, and (34 &amp; ScardStatePresent) != 0 is true.
        /// </summary>
        [Register("SCARD_STATE_ATRMATCH")]
        public const int ScardStateAtrmatch = 64;

        [Register("SCARD_STATE_CHANGED")]
        public const int ScardStateChanged = 2;

        [Register("SCARD_STATE_EMPTY")]
        public const int ScardStateEmpty = 16;

        [Register("SCARD_STATE_EXCLUSIVE")]
        public const int ScardStateExclusive = 128;

        [Register("SCARD_STATE_IGNORE")]
        public const int ScardStateIgnore = 1;

        [Register("SCARD_STATE_INUSE")]
        public const int ScardStateInuse = 256;

        [Register("SCARD_STATE_MUTE")]
        public const int ScardStateMute = 512;

        [Register("SCARD_STATE_PRESENT")]
        public const int ScardStatePresent = 32;

        [Register("SCARD_STATE_UNAVAILABLE")]
        public const int ScardStateUnavailable = 8;

        /// <summary>
        /// Unaware is 0, the one state value with no bit set, so it can only be detected with ==
        /// against the whole value, never with a mask.
        /// </summary>
        [Register("SCARD_STATE_UNAWARE")]
        public const int ScardStateUnaware = 0;

        [Register("SCARD_STATE_UNKNOWN")]
        public const int ScardStateUnknown = 4;

        [Register("SCARD_STATE_UNPOWERED")]
        public const int ScardStateUnpowered = 1024;

        [Register("SCARD_SWALLOWED")]
        public const int ScardSwallowed = 3;

        /// <summary>
        /// Declared as long while most codes here are int, so comparing it with an int result
        /// widens the int implicitly and needs no cast.
        /// </summary>
        [Register("SCARD_S_SUCCESS")]
        public const long ScardSSuccess = 0L;

        [Register("SCARD_UNKNOWN")]
        public const int ScardUnknown = 0;

        [Register("SCARD_UNPOWER_CARD")]
        public const int ScardUnpowerCard = 2;

        /// <summary>
        /// Unlike the consts, this value is not known to the managed side. It is read from the Java
        /// static field on every access and not cached here, so code that uses it in a tight loop
        /// can copy it into a local once.
        /// </summary>
        [Register("IOCTL_CCID_ESCAPE")]
        public static long IoctlCcidEscape
        {
            get
            {
                return _members.StaticFields.GetInt64Value("IOCTL_CCID_ESCAPE.J");
            }
        }

        /// <summary>
        /// The reader attribute codes have no literals on the managed side. Their values exist only
        /// in the loaded Java class, so reading any of them needs the Java runtime and this
        /// library's class to be available.
        /// </summary>
        [Register("SCARD_ATTR_ATR_STRING")]
        public static int ScardAttrAtrString
        {
            get
            {
                // The field is found by name and signature through the shared table on each call,
                // the same path every attribute getter below follows with its own field name.
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_ATR_STRING.I");
            }
        }

        [Register("SCARD_ATTR_CHANNEL_ID")]
        public static int ScardAttrChannelId
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CHANNEL_ID.I");
            }
        }

        [Register("SCARD_ATTR_CHARACTERISTICS")]
        public static int ScardAttrCharacteristics
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CHARACTERISTICS.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_BWT")]
        public static int ScardAttrCurrentBwt
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_BWT.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_CLK")]
        public static int ScardAttrCurrentClk
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_CLK.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_CWT")]
        public static int ScardAttrCurrentCwt
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_CWT.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_D")]
        public static int ScardAttrCurrentD
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_D.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_EBC_ENCODING")]
        public static int ScardAttrCurrentEbcEncoding
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_EBC_ENCODING.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_F")]
        public static int ScardAttrCurrentF
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_F.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_IFSC")]
        public static int ScardAttrCurrentIfsc
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_IFSC.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_IFSD")]
        public static int ScardAttrCurrentIfsd
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_IFSD.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_IO_STATE")]
        public static int ScardAttrCurrentIoState
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_IO_STATE.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_N")]
        public static int ScardAttrCurrentN
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_N.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_PROTOCOL_TYPE")]
        public static int ScardAttrCurrentProtocolType
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_PROTOCOL_TYPE.I");
            }
        }

        [Register("SCARD_ATTR_CURRENT_W")]
        public static int ScardAttrCurrentW
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_CURRENT_W.I");
            }
        }

        [Register("SCARD_ATTR_DEFAULT_CLK")]
        public static int ScardAttrDefaultClk
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_DEFAULT_CLK.I");
            }
        }

        [Register("SCARD_ATTR_DEFAULT_DATA_RATE")]
        public static int ScardAttrDefaultDataRate
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_DEFAULT_DATA_RATE.I");
            }
        }

        [Register("SCARD_ATTR_DEVICE_FRIENDLY_NAME")]
        public static int ScardAttrDeviceFriendlyName
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_DEVICE_FRIENDLY_NAME.I");
            }
        }

        [Register("SCARD_ATTR_DEVICE_IN_USE")]
        public static int ScardAttrDeviceInUse
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_DEVICE_IN_USE.I");
            }
        }

        [Register("SCARD_ATTR_DEVICE_SYSTEM_NAME")]
        public static int ScardAttrDeviceSystemName
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_DEVICE_SYSTEM_NAME.I");
            }
        }

        [Register("SCARD_ATTR_DEVICE_UNIT")]
        public static int ScardAttrDeviceUnit
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_DEVICE_UNIT.I");
            }
        }

        [Register("SCARD_ATTR_ESC_AUTHREQUEST")]
        public static int ScardAttrEscAuthrequest
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_ESC_AUTHREQUEST.I");
            }
        }

        [Register("SCARD_ATTR_ESC_CANCEL")]
        public static int ScardAttrEscCancel
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_ESC_CANCEL.I");
            }
        }

        [Register("SCARD_ATTR_ESC_RESET")]
        public static int ScardAttrEscReset
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_ESC_RESET.I");
            }
        }

        [Register("SCARD_ATTR_EXTENDED_BWT")]
        public static int ScardAttrExtendedBwt
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_EXTENDED_BWT.I");
            }
        }

        [Register("SCARD_ATTR_ICC_INTERFACE_STATUS")]
        public static int ScardAttrIccInterfaceStatus
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_ICC_INTERFACE_STATUS.I");
            }
        }

        [Register("SCARD_ATTR_ICC_PRESENCE")]
        public static int ScardAttrIccPresence
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_ICC_PRESENCE.I");
            }
        }

        [Register("SCARD_ATTR_ICC_TYPE_PER_ATR")]
        public static int ScardAttrIccTypePerAtr
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_ICC_TYPE_PER_ATR.I");
            }
        }

        [Register("SCARD_ATTR_MAXINPUT")]
        public static int ScardAttrMaxinput
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_MAXINPUT.I");
            }
        }

        [Register("SCARD_ATTR_MAX_CLK")]
        public static int ScardAttrMaxClk
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_MAX_CLK.I");
            }
        }

        [Register("SCARD_ATTR_MAX_DATA_RATE")]
        public static int ScardAttrMaxDataRate
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_MAX_DATA_RATE.I");
            }
        }

        [Register("SCARD_ATTR_MAX_IFSD")]
        public static int ScardAttrMaxIfsd
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_MAX_IFSD.I");
            }
        }

        [Register("SCARD_ATTR_POWER_MGMT_SUPPORT")]
        public static int ScardAttrPowerMgmtSupport
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_POWER_MGMT_SUPPORT.I");
            }
        }

        [Register("SCARD_ATTR_PROTOCOL_TYPES")]
        public static int ScardAttrProtocolTypes
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_PROTOCOL_TYPES.I");
            }
        }

        [Register("SCARD_ATTR_SUPRESS_T1_IFS_REQUEST")]
        public static int ScardAttrSupressT1IfsRequest
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_SUPRESS_T1_IFS_REQUEST.I");
            }
        }

        [Register("SCARD_ATTR_USER_AUTH_INPUT_DEVICE")]
        public static int ScardAttrUserAuthInputDevice
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_USER_AUTH_INPUT_DEVICE.I");
            }
        }

        [Register("SCARD_ATTR_USER_TO_CARD_AUTH_DEVICE")]
        public static int ScardAttrUserToCardAuthDevice
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_USER_TO_CARD_AUTH_DEVICE.I");
            }
        }

        [Register("SCARD_ATTR_VENDOR_IFD_SERIAL_NO")]
        public static int ScardAttrVendorIfdSerialNo
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_VENDOR_IFD_SERIAL_NO.I");
            }
        }

        [Register("SCARD_ATTR_VENDOR_IFD_TYPE")]
        public static int ScardAttrVendorIfdType
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_VENDOR_IFD_TYPE.I");
            }
        }

        [Register("SCARD_ATTR_VENDOR_IFD_VERSION")]
        public static int ScardAttrVendorIfdVersion
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_VENDOR_IFD_VERSION.I");
            }
        }

        [Register("SCARD_ATTR_VENDOR_NAME")]
        public static int ScardAttrVendorName
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_ATTR_VENDOR_NAME.I");
            }
        }

        /// <summary>
        /// The performance counter codes follow the same pattern as the attribute codes: int static
        /// fields read through JNI on each access, with no managed copy.
        /// </summary>
        [Register("SCARD_PERF_BYTES_TRANSMITTED")]
        public static int ScardPerfBytesTransmitted
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_PERF_BYTES_TRANSMITTED.I");
            }
        }

        [Register("SCARD_PERF_NUM_TRANSMISSIONS")]
        public static int ScardPerfNumTransmissions
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_PERF_NUM_TRANSMISSIONS.I");
            }
        }

        [Register("SCARD_PERF_TRANSMISSION_TIME")]
        public static int ScardPerfTransmissionTime
        {
            get
            {
                return _members.StaticFields.GetInt32Value("SCARD_PERF_TRANSMISSION_TIME.I");
            }
        }

        /// <summary>
        /// Raw JNI handle of the Java class, taken from the shared table, which keeps owning it.
        /// Callers only borrow the handle and must not release it.
        /// </summary>
        internal static IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Returns the shared static table, so every instance and every static getter resolve
        /// members against the same Java class.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
        /// managed type this binding wraps. Both come from the same shared table, so they always
        /// agree with each other.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType
        {
            get
            {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Used to wrap an existing Java object in this managed type. The transfer argument says
        /// whether this peer takes over the given reference or leaves its ownership with the
        /// caller.
        /// </summary>
        protected WinDefs(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Built once during the type's static initialization, before any getter or constructor
        /// reads it. The Java class name here must match the one in the Register attribute on the
        /// class.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/veldevex/libs/WinDefs", typeof(WinDefs));

        /// <summary>
        /// Creates a new Java object for this peer in three steps that must keep their order: start
        /// the instance, attach its handle, then finish construction.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public unsafe WinDefs() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means the peer is already bound to a Java object, so the method
            // returns early and no second Java object is created.
            if (Handle != IntPtr.Zero)
                return;

            Java.Interop.JniObjectReference reference;
            // Passing GetType() rather than typeof(WinDefs) lets a derived managed type create an
            // instance of its own Java class instead of this one.
            reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            // The handle is attached before construction finishes, so any call the Java
            // constructor makes back into managed code finds this peer. TransferLocalRef hands the
            // local reference over to the peer, which then manages it.
            SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
            // Completes the construction that StartCreateInstance began. The two calls are always
            // made as a pair, in this order and with the same signature.
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);

        }
    }
}
