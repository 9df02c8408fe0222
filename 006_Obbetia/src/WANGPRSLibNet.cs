using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Obbetia
{
    /// <summary>
    /// The WANGPRSLibNet class encapsulates the Internet GPRS (WAN) and 
    /// the RAS Dial-up SDK functions.
    /// The WANGPRS SDK allows an application to turn the module power on and off,
    /// access the SIM card, read the module information and the signal strength,
    /// query and select the network operator, and send and receive SMS messages.
    /// The RAS Dial-up SDK allows the ability to establish a RAS connection with a 
    /// provider in coordination with the WANGPRS SDK. 
    /// Only one connection (either RAS or WAN) can be established with a provider at a time.
    /// 
    /// Classes:
    /// WANGPRSLibNet.Api - native API for access the GSM module via the .NET Compact Framework.
    /// 
    /// </summary>
    public sealed class WANGPRSLibNet
    {
        /// <summary>
        /// WANGPRSLibNet is used only as a container for nested types and is never instantiated.
        /// </summary>
        private WANGPRSLibNet()
        {
        }

        #region Support classes
        /// <summary>
        /// The WanModuleInfo class provides a list of properties 
        /// for querying instance data that has been set in the Api.WanGetModuleInfo method.
        /// </summary>
        public class WanModuleInfo
        {
            private string vendor;
            private string name;
            private string revision;

            internal WanModuleInfo(ref wan_ModuleInfo moduleInfo)
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                // Each fixed-size ASCII field is decoded whole and then stripped of trailing
                // zeros. Unlike WanOperatorInfo, any text after an embedded zero is kept.
                char[] charsVendor = new char[encoding.GetCharCount(moduleInfo.szVendor, 0, moduleInfo.szVendor.Length)];
                char[] charsName = new char[encoding.GetCharCount(moduleInfo.szName, 0, moduleInfo.szName.Length)];
                char[] charsRevision = new char[encoding.GetCharCount(moduleInfo.szRevision, 0, moduleInfo.szRevision.Length)];
                encoding.GetChars(moduleInfo.szVendor, 0, moduleInfo.szVendor.Length, charsVendor, 0);
                encoding.GetChars(moduleInfo.szName, 0, moduleInfo.szName.Length, charsName, 0);
                encoding.GetChars(moduleInfo.szRevision, 0, moduleInfo.szRevision.Length, charsRevision, 0);
                this.vendor = new string(charsVendor);
                this.name = new string(charsName);
                this.revision = new string(charsRevision);
                this.vendor = this.vendor.TrimEnd(new char[] { '\0' });
                this.name = this.name.TrimEnd(new char[] { '\0' });
                this.revision = this.revision.TrimEnd(new char[] { '\0' });
            }

            /// <summary>
            /// Gets the module vendor.
            /// </summary>
            public string Vendor
            {
                get
                {
                    return this.vendor;
                }
            }

            /// <summary>
            /// Gets the module name.
            /// </summary>
            public string Name
            {
                get
                {
                    return this.name;
                }
            }

            /// <summary>
            /// Gets the module revision.
            /// </summary>
            public string Revision
            {
                get
                {
                    return this.revision;
                }
            }
        }

        /// <summary>
        /// The WanRssi class provides a list of properties 
        /// for querying instance data that has been set in the Api.WanGetRssi method.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class WanRssi
        {
            private int signalStrengthMin;
            private int signalStrengthMax;
            private int signalStrength;

            internal WanRssi()
            {
                this.signalStrengthMin = 0;
                this.signalStrengthMax = 0;
                this.signalStrength = 0;
            }

            /// <summary>
            /// Gets the max signal strength.
            /// </summary>
            public int SignalStrengthMax
            {
                get
                {
                    return this.signalStrengthMax;
                }
            }

            /// <summary>
            /// Gets the min signal strength.
            /// </summary>
            public int SignalStrengthMin
            {
                get
                {
                    return this.signalStrengthMin;
                }
            }

            /// <summary>
            /// Gets the signal strength.
            /// </summary>
            public int SignalStrength
            {
                get
                {
                    return this.signalStrength;
                }
            }
        }

        /// <summary>
        /// The WanOperatorInfo class provides a list of properties 
        /// for querying instance data that has been set in the Api.WanGetOperatorList method.
        /// </summary>
        public class WanOperatorInfo
        {
            private string longName;
            private string shortName;
            private string numName;
            internal WANGPRSLibNet.wan_OperatorInfo wanOperatorInfo;

            internal WanOperatorInfo( WANGPRSLibNet.wan_OperatorInfo wanOperatorInfo )
            {
                // The raw struct is kept so the same operator can later be passed back to
                // WanSetOperatorConnectionMode.
                this.wanOperatorInfo = wanOperatorInfo;
                ASCIIEncoding encoding = new ASCIIEncoding();
                char[] charsLongName = new char[encoding.GetCharCount(this.wanOperatorInfo.szLongName, 0, this.wanOperatorInfo.szLongName.Length)];
                char[] charsShortName = new char[encoding.GetCharCount(this.wanOperatorInfo.szShortName, 0, this.wanOperatorInfo.szShortName.Length)];
                char[] charsNumName = new char[encoding.GetCharCount(this.wanOperatorInfo.szNumName, 0, this.wanOperatorInfo.szNumName.Length)];
                encoding.GetChars(this.wanOperatorInfo.szLongName, 0, this.wanOperatorInfo.szLongName.Length, charsLongName, 0);
                encoding.GetChars(this.wanOperatorInfo.szShortName, 0, this.wanOperatorInfo.szShortName.Length, charsShortName, 0);
                encoding.GetChars(this.wanOperatorInfo.szNumName, 0, this.wanOperatorInfo.szNumName.Length, charsNumName, 0);

                // Each name is cut at its first zero byte, so stray bytes after the terminator are
                // dropped. If no zero exists, the whole field is used, for example all 32
                // characters of a long name.
                int num = Array.IndexOf(charsLongName, '\0');
                this.longName = new string(charsLongName, 0, (num != -1) ? num : charsLongName.Length);
                num = Array.IndexOf(charsShortName, '\0');
                this.shortName = new string(charsShortName, 0, (num != -1) ? num : charsShortName.Length);
                num = Array.IndexOf(charsNumName, '\0');
                this.numName = new string(charsNumName, 0, (num != -1) ? num : charsNumName.Length);

            }

            /// <summary>
            /// Gets the operator long name.
            /// </summary>
            public string LongName
            {
                get
                {
                    return this.longName;
                }
            }

            /// <summary>
            /// Gets the operator short name.
            /// </summary>
            public string ShortName
            {
                get
                {
                    return this.shortName;
                }
            }

            /// <summary>
            /// Gets the operator numeric name.
            /// </summary>
            public string NumName
            {
                get
                {
                    return this.numName;
                }
            }
        }

        // Structure to define the operator name and information.
        [StructLayout(LayoutKind.Sequential)]
        internal struct wan_OperatorInfo
        {

            // Long alphanumeric format of the operator name.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WANGPRSLibNet.Def.MAXLENGTH_OPERATOR_LONG)]
            internal byte[] szLongName;
            // Short alphanumeric format of the operator name.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WANGPRSLibNet.Def.MAXLENGTH_OPERATOR_SHORT)]
            internal byte[] szShortName;
            // Numeric format of the operator name.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WANGPRSLibNet.Def.MAXLENGTH_OPERATOR_NUMERIC)]
            internal byte[] szNumName;

            internal static int GetSize()
            {
                return Marshal.SizeOf(typeof(WANGPRSLibNet.wan_OperatorInfo));
            }
        }

        /// <summary>
        /// The WanSmsAddress class provides a list of properties 
        /// for querying/setting instance data that has been set 
        /// in the Api.WanSmsGetSmsCenterAddress and Api.WanSmsRecvMessage methods
        /// or managing the state of the SMS address.
        /// </summary>
        public class WanSmsAddress
        {
            private WANGPRSLibNet.Def.SmsAddressType addressType;
            private string address;

            /// <summary>
            /// Initializes a WanSmsAddress instance.
            /// </summary>
            /// <param name="address">The phone number address.</param>
            public WanSmsAddress(string address)
            {
                // The field is set directly. WAN_SMSAT_UNKNOWN is defined, so the setter's check
                // is not needed.
                this.addressType = WANGPRSLibNet.Def.SmsAddressType.WAN_SMSAT_UNKNOWN;
                this.Address = address;
            }

            /// <summary>
            /// Initializes a WanSmsAddress instance.
            /// </summary>
            /// <param name="address">The phone number address.</param>
            /// <param name="addressType">The type of the address.</param>
            public WanSmsAddress(string address, WANGPRSLibNet.Def.SmsAddressType addressType)
            {
                this.AddressType = addressType;
                this.Address = address;
            }

            internal WanSmsAddress(ref wan_SMS_ADDRESS smsAddress)
            {
                this.addressType = smsAddress.addressType;
                ASCIIEncoding encoding = new ASCIIEncoding();
                char[] charsAddress = new char[encoding.GetCharCount(smsAddress.addressBytes, 0, smsAddress.addressBytes.Length)];
                encoding.GetChars(smsAddress.addressBytes, 0, smsAddress.addressBytes.Length, charsAddress, 0);
                this.address = new string(charsAddress);
                this.address = this.address.TrimEnd(new char[] { '\0' });
            }

            /// <summary>
            /// Gets/sets the SMS address type value.
            /// </summary>
            public WANGPRSLibNet.Def.SmsAddressType AddressType
            {
                get
                {
                    return this.addressType;
                }

                set
                {
                    // Values outside SmsAddressType are rejected here, so the struct never carries
                    // an undefined type from managed callers.
                    if (Enum.IsDefined(typeof(WANGPRSLibNet.Def.SmsAddressType), value))
                    {
                        this.addressType = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("AddressType");
                    }
                }
            }

            /// <summary>
            /// Gets/sets the SMS addrss value.
            /// </summary>
            public string Address
            {
                get
                {
                    return this.address;
                }

                set
                {
                    // null throws ArgumentNullException, while an empty string throws
                    // ArgumentOutOfRangeException.
                    if (value == null)
                    {
                        throw new ArgumentNullException("Address");
                    }
                    // The address must be 1 to 255 characters long. That leaves at least one zero
                    // byte at the end of the 256-byte address array that wan_SMS_ADDRESS fills.
                    if ((value.Length != 0) && (value.Length < WANGPRSLibNet.Def.WAN_SMS_MAX_ADDRESS_LENGTH))
                    {
                        this.address = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("Address");
                    }
                }
            }
        }

        // Defines an SMS address and type.
        [StructLayout(LayoutKind.Sequential)]
        internal struct wan_SMS_ADDRESS
        {

            // Address type
            internal WANGPRSLibNet.Def.SmsAddressType addressType;
            // Byte array containing the address value.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WANGPRSLibNet.Def.WAN_SMS_MAX_ADDRESS_LENGTH)]
            internal byte[] addressBytes;

            internal wan_SMS_ADDRESS(WANGPRSLibNet.Def.SmsAddressType addressType, string address)
            {
                this.addressType = addressType;
                // The array always has the full SizeConst length that ByValArray marshalling
                // expects. Bytes beyond the address stay zero and act as terminator and padding.
                this.addressBytes = new byte[WANGPRSLibNet.Def.WAN_SMS_MAX_ADDRESS_LENGTH];
                ASCIIEncoding encoding = new ASCIIEncoding();
                encoding.GetBytes(address, 0, address.Length, this.addressBytes, 0);
            }

            internal void Init()
            {
                // Gives the marshaller a correctly sized, zeroed address array before the struct
                // is handed to native code.
                this.addressType = WANGPRSLibNet.Def.SmsAddressType.WAN_SMSAT_UNKNOWN;
                this.addressBytes = new byte[WANGPRSLibNet.Def.WAN_SMS_MAX_ADDRESS_LENGTH];
            }
        }

        // Structure that contains information about the connection status.
        [StructLayout(LayoutKind.Sequential)]
        internal struct RASCONNSTATUSEX
        {

            // Size in bytes of the RASCONNSTATUSEX structure.
            private int dwSize;

            // State of RAS connection.
            private WANGPRSLibNet.Def.RASCONNSTATE rasconnstate;

            // Error code.
            private int dwError;

            // The specific device type like "GPRS", "CDMA2000", "EVDO", 
            // or "GSM" that the WAN manager will establish WAN connection.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (WANGPRSLibNet.Def.RAS_MaxDeviceType + 1))]
            private char[] szDeviceType;

            // WAN device name.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (WANGPRSLibNet.Def.RAS_MaxDeviceName + 1))]
            private char[] szDeviceName;

            // WAN connection status.
            private WANGPRSLibNet.Def.GprsStatus dwWanStatus;

            internal void Init()
            {
                // dwSize tells the native side which structure version it got. It has to match the
                // marshalled size, so it is taken from Marshal.SizeOf, not written as a constant.
                this.dwSize = Marshal.SizeOf(typeof(WANGPRSLibNet.RASCONNSTATUSEX));
                this.rasconnstate = WANGPRSLibNet.Def.RASCONNSTATE.RASCS_OpenPort;
                this.dwError = 0;
                // The array lengths must equal the SizeConst values (limit + 1) or marshalling
                // fails. The extra slot holds the terminator.
                this.szDeviceType = new char[(WANGPRSLibNet.Def.RAS_MaxDeviceType + 1)];
                this.szDeviceName = new char[(WANGPRSLibNet.Def.RAS_MaxDeviceName + 1)];
                this.dwWanStatus = WANGPRSLibNet.Def.GprsStatus.WAN_STATUS_NOT_AVAILABLE;
            }

            internal static int GetSize()
            {
                return Marshal.SizeOf(typeof(WANGPRSLibNet.RASCONNSTATUSEX));
            }

            /// <summary>
            /// Gets the RAS connection state value.
            /// </summary>
            internal WANGPRSLibNet.Def.RASCONNSTATE ConnState
            {
                get
                {
                    return this.rasconnstate;
                }
            }

            /// <summary>
            /// Gets the error code.
            /// </summary>
            /// <remarks>
            /// Error codes are defined in the WANGPRSLibNet.Def class.
            /// </remarks>
            internal int Error
            {
                get
                {
                    return this.dwError;
                }
            }

            /// <summary>
            /// Gets the device type value.
            /// The device type is "CDMA2000", "EVDO", or "GSM".
            /// </summary>
            internal string DeviceType
            {
                get
                {
                    string data;
                    // The array is null only if Init was never called; the property then returns
                    // an empty string rather than throwing.
                    if (this.szDeviceType != null)
                    {
                        data = new string(this.szDeviceType);
                        data = data.TrimEnd(new char[] { '\0' });
                    }
                    else
                    {
                        data = string.Empty;
                    }
                    return data;
                }
            }

            /// <summary>
            /// Gets the GPRS manager device name value.
            /// </summary>
            internal string DeviceName
            {
                get
                {
                    string data;
                    if (this.szDeviceName != null)
                    {
                        data = new string(this.szDeviceName);
                        data = data.TrimEnd(new char[] { '\0' });
                    }
                    else
                    {
                        data = string.Empty;
                    }
                    return data;
                }
            }

            /// <summary>
            /// Gets the GPRS connection status value.
            /// </summary>
            internal WANGPRSLibNet.Def.GprsStatus WanStatus
            {
                get
                {
                    return this.dwWanStatus;
                }
            }
        }

        /// <summary>
        /// The RasConnStatusEx class provides a list of properties that provide 
        /// data from the Api.WanRasGetConnectStatusEx method.
        /// </summary>
        public class RasConnStatusEx
        {
            private RASCONNSTATUSEX connStatusEx;

            internal RasConnStatusEx(ref RASCONNSTATUSEX connStatusEx)
            {
                // Holds a copy of the struct, so the snapshot does not change after the call that
                // produced it.
                this.connStatusEx = connStatusEx;
            }

            /// <summary>
            /// Gets the RAS connection state value.
            /// </summary>
            public WANGPRSLibNet.Def.RASCONNSTATE ConnState
            {
                get
                {
                    return this.connStatusEx.ConnState;
                }
            }

            /// <summary>
            /// Gets the error code.
            /// </summary>
            /// <remarks>
            /// Error codes are defined in the WANGPRSLibNet.Def class.
            /// </remarks>
            public int Error
            {
                get
                {
                    return this.connStatusEx.Error;
                }
            }

            /// <summary>
            /// Gets the device type value.
            /// </summary>
            /// <remarks>
            /// The device is "GPRS", "CDMA2000", "EVDO", or "GSM".
            /// </remarks>
            public string DeviceType
            {
                get
                {
                    return this.connStatusEx.DeviceType;
                }
            }

            /// <summary>
            /// Gets the device name.
            /// </summary>
            /// <remarks>
            /// TI phone modems are examples of device names.
            /// </remarks>
            public string DeviceName
            {
                get
                {
                    return this.connStatusEx.DeviceName;
                }
            }

            /// <summary>
            /// Gets a value that indicates whether the connection status is connected 
            /// or disconnected.
            /// </summary>
            /// <returns>
            /// RASCONNSTATE.RASCS_Connected or RASCONNSTATE.RASCS_Disconnected.
            /// </returns>
            public bool GetDoneState()
            {
                return GetDoneState(this.connStatusEx.ConnState);
            }

            internal static bool GetDoneState(WANGPRSLibNet.Def.RASCONNSTATE connState)
            {
                // The test is a bit mask, not an equality check. RASCS_Connected is 0x2000 and
                // RASCS_Disconnected is 0x2001, so both count as done. Every state below 0x1000
                // has this bit clear.
                if ((connState & WANGPRSLibNet.Def.RASCONNSTATE.RASCS_Connected) == WANGPRSLibNet.Def.RASCONNSTATE.RASCS_Connected)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Gets a value that indicates the RAS connection status is interactive
            /// </summary>
            /// <returns>
            /// RASCONNSTATE.RASCS_Interactive
            /// </returns>
            public bool GetPausedState()
            {
                return GetPausedState(this.connStatusEx.ConnState);
            }

            internal static bool GetPausedState(WANGPRSLibNet.Def.RASCONNSTATE connState)
            {
                // RASCS_Interactive is 0x1000. The states from 0x1000 to 0x1003 (Interactive,
                // RetryAuthentication, CallbackSetByCaller, PasswordExpired) all carry this bit,
                // so each counts as paused.
                if ((connState & WANGPRSLibNet.Def.RASCONNSTATE.RASCS_Interactive) == WANGPRSLibNet.Def.RASCONNSTATE.RASCS_Interactive)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns a value that indicates whether connection is initializing 
            /// or connection is stopping.
            /// </summary>
            /// <returns>
            /// RASCONNSTATE.RASCS_OpenPort or RASCONNSTATE.RASCS_Disconnected.
            /// </returns>
            public bool GetRunState()
            {
                return GetRunState(this.connStatusEx.ConnState);
            }

            /// <summary>
            /// Run state means neither the done bit nor the paused bit is set. This covers
            /// RASCS_OpenPort (0) and all the small-numbered progress states.
            /// </summary>
            internal static bool GetRunState(WANGPRSLibNet.Def.RASCONNSTATE connState)
            {
                if (!GetDoneState(connState) && !GetPausedState(connState))
                {
                    return true;
                }
                return false;
            }
        }

        // Structure containing dial parameters for the connection to be established.
        // The RASDIALPARAMS structure contains information required to establish a RAS connection.
        [StructLayout(LayoutKind.Sequential)]
        internal struct RASDIALPARAMS
        {

            // Size, in bytes, of the RASDIALPARAMS structure.
            private int dwSize;

            // The name by which you identify a phone book entry.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (WANGPRSLibNet.Def.RAS_MaxEntryName + 1))]
            private char[] szEntryName;

            // The phone number to dial.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (WANGPRSLibNet.Def.RAS_MaxPhoneNumber + 1))]
            private char[] szPhoneNumber;

            // The callback phone number.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (WANGPRSLibNet.Def.RAS_MaxCallbackNumber + 1))]
            private char[] szCallbackNumber;

            // Text representation of user name.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (WANGPRSLibNet.Def.UNLEN + 1))]
            private char[] szUserName;

            // Text representation of password.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (WANGPRSLibNet.Def.PWLEN + 1))]
            private char[] szPassword;

            // Text representation of the domain.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (WANGPRSLibNet.Def.DNLEN + 1))]
            private char[] szDomain;

            internal void Init(string entryName)
            {
                // dwSize must be the marshalled size for the dial call. EntryName is set before
                // the other buffers, so a bad name throws before anything else is allocated.
                this.dwSize = Marshal.SizeOf(typeof(WANGPRSLibNet.RASDIALPARAMS));
                this.EntryName = entryName;
                this.szPhoneNumber = new char[(WANGPRSLibNet.Def.RAS_MaxPhoneNumber + 1)];
                this.szCallbackNumber = new char[(WANGPRSLibNet.Def.RAS_MaxCallbackNumber + 1)];
                this.szUserName = new char[(WANGPRSLibNet.Def.UNLEN + 1)];
                this.szPassword = new char[(WANGPRSLibNet.Def.PWLEN + 1)];
                this.szDomain = new char[(WANGPRSLibNet.Def.DNLEN + 1)];
            }

            internal static int GetSize()
            {
                return Marshal.SizeOf(typeof(WANGPRSLibNet.RASDIALPARAMS));
            }

            /// <summary>
            /// Gets/sets the RAS connection phonebook entry name.
            /// </summary>
            internal string EntryName
            {
                get
                {
                    string entryName;
                    if (this.szEntryName != null)
                    {
                        entryName = new string(this.szEntryName);
                        // The array is always full length, so trailing zeros are trimmed to get
                        // the stored text.
                        entryName = entryName.TrimEnd(new char[] { '\0' });
                    }
                    else
                    {
                        entryName = string.Empty;
                    }
                    return entryName;
                }

                set
                {
                    if (value != null)
                    {
                        // At most RAS_MaxEntryName (20) characters are allowed, so slot 20 of the
                        // 21-character array always stays zero as a terminator.
                        if (value.Length <= WANGPRSLibNet.Def.RAS_MaxEntryName)
                        {
                            this.szEntryName = new char[(WANGPRSLibNet.Def.RAS_MaxEntryName + 1)];
                            value.CopyTo(0, this.szEntryName, 0, value.Length);
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException("EntryName");
                        }
                    }
                    else
                    {
                        throw new ArgumentNullException("EntryName");
                    }
                }
            }

            /// <summary>
            /// Gets/sets the RAS connection user name.
            /// </summary>
            internal string UserName
            {
                get
                {
                    string userName;
                    if (this.szUserName != null)
                    {
                        userName = new string(this.szUserName);
                        userName = userName.TrimEnd(new char[] { '\0' });
                    }
                    else
                    {
                        userName = string.Empty;
                    }
                    return userName;
                }

                set
                {
                    if (value != null)
                    {
                        // Names longer than UNLEN throw. null resets the buffer to all zeros
                        // instead of throwing, unlike EntryName.
                        if (value.Length <= WANGPRSLibNet.Def.UNLEN)
                        {
                            this.szUserName = new char[(WANGPRSLibNet.Def.UNLEN + 1)];
                            value.CopyTo(0, this.szUserName, 0, value.Length);
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException("UserName");
                        }
                    }
                    else
                    {
                        this.szUserName = new char[(WANGPRSLibNet.Def.UNLEN + 1)];
                    }
                }
            }

            /// <summary>
            /// Gets/sets the RAS connection password.
            /// </summary>
            internal string Password
            {
                get
                {
                    string password;
                    if (this.szPassword != null)
                    {
                        password = new string(this.szPassword);
                        password = password.TrimEnd(new char[] { '\0' });
                    }
                    else
                    {
                        password = string.Empty;
                    }
                    return password;
                }

                set
                {
                    if (value != null)
                    {
                        // Same rule as UserName: up to PWLEN characters, and null clears the
                        // buffer.
                        if (value.Length <= WANGPRSLibNet.Def.PWLEN)
                        {
                            this.szPassword = new char[(WANGPRSLibNet.Def.PWLEN + 1)];
                            value.CopyTo(0, this.szPassword, 0, value.Length);
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException("Password");
                        }
                    }
                    else
                    {
                        this.szPassword = new char[(WANGPRSLibNet.Def.PWLEN + 1)];
                    }
                }
            }

            /// <summary>
            /// Gets/sets the RAS connection domain name.
            /// </summary>
            internal string Domain
            {
                get
                {
                    string domain;
                    if (this.szDomain != null)
                    {
                        domain = new string(this.szDomain);
                        domain = domain.TrimEnd(new char[] { '\0' });
                    }
                    else
                    {
                        domain = string.Empty;
                    }
                    return domain;
                }

                set
                {
                    if (value != null)
                    {
                        // Same rule with the DNLEN (15) limit.
                        if (value.Length <= WANGPRSLibNet.Def.DNLEN)
                        {
                            this.szDomain = new char[(WANGPRSLibNet.Def.DNLEN + 1)];
                            value.CopyTo(0, this.szDomain, 0, value.Length);
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException("Domain");
                        }
                    }
                    else
                    {
                        this.szDomain = new char[(WANGPRSLibNet.Def.DNLEN + 1)];
                    }
                }
            }
        }

        /// <summary>
        /// The RasDialParams class provides a list of properties 
        /// for querying/setting instance data that has been set in the Api.WanRasGetConnectStatus 
        /// method or managing the state of the connection.
        /// </summary>
        public class RasDialParams
        {
            private RASDIALPARAMS dialParams;

            /// <summary>
            /// Initializes a RasDialParams instance.
            /// </summary>
            /// <param name="entryName">The RAS Phonebook entry name.</param>
            public RasDialParams(string entryName)
            {
                // The constructor throws if entryName is null or longer than 20 characters,
                // because EntryName is validated in Init.
                this.dialParams = new RASDIALPARAMS();
                this.dialParams.Init(entryName);
            }

            /// <summary>
            /// Initializes a RasDialParams instance.
            /// </summary>
            /// <param name="entryName">The RAS Phonebook entry name.</param>
            /// <param name="userName">The authentication user name.</param>
            /// <param name="password">The authentication password.</param>
            public RasDialParams(string entryName, string userName, string password)
            {
                this.dialParams = new RASDIALPARAMS();
                this.dialParams.Init(entryName);
                this.dialParams.UserName = userName;
                this.dialParams.Password = password;
            }

            /// <summary>
            /// Gets/sets the RAS connection phonebook entry name.
            /// </summary>
            public string EntryName
            {
                get
                {
                    return this.dialParams.EntryName;
                }

                set
                {
                    this.dialParams.EntryName = value;
                }
            }

            /// <summary>
            /// Gets/sets the RAS connection user name.
            /// </summary>
            public string UserName
            {
                get
                {
                    return this.dialParams.UserName;
                }

                set
                {
                    this.dialParams.UserName = value;
                }
            }

            /// <summary>
            /// Gets/sets the RAS connection password.
            /// </summary>
            public string Password
            {
                get
                {
                    return this.dialParams.Password;
                }

                set
                {
                    this.dialParams.Password = value;
                }
            }

            /// <summary>
            /// Gets/sets the RAS connection domain name.
            /// </summary>
            public string Domain
            {
                get
                {
                    return this.dialParams.Domain;
                }

                set
                {
                    this.dialParams.Domain = value;
                }
            }

            /// <summary>
            /// Returns a copy of the struct, so callers cannot change the stored parameters through
            /// it.
            /// </summary>
            internal RASDIALPARAMS DialParams
            {
                get
                {
                    return this.dialParams;
                }
            }
        }

        /// <summary>
        /// The Def class contains constant and enumerator names that 
        /// to be used by other WANGPRSLibNet classes.
        /// </summary>
        /// <remarks>
        /// These definitions are contained in Def.h of the WANGPRS SDK.
        /// </remarks>
        public class Def
        {
            // Constants

            /// <summary>
            /// Error code: Success.
            /// </summary>
            public const int WAN_ERROR_SUCCESS = 0;
            /// <summary>
            /// Error code: The supplied buffer is too small. 
            /// </summary>
            public const int WAN_BUFFER_ERROR = 1;
            /// <summary>
            /// Error code: Some of the supplied parameters are incorrect. 
            /// </summary>
            public const int WAN_ERROR_BADPARAM = 2;
            /// <summary>
            /// Error code: The supplied memory buffer is too small. 
            /// </summary>
            public const int WAN_ERROR_BUFFER_ERROR = 3;
            /// <summary>
            /// Error code: The application requested an operation while another operation is in progress.
            /// </summary>
            public const int WAN_ERROR_BUSY = 4;
            /// <summary>
            /// Error code: Failure to execute any WAN APIs.
            /// </summary>
            public const int WAN_ERROR_FAIL = 5;
            /// <summary>
            /// Error code: The supplied handle is illegal. 
            /// </summary>
            public const int WAN_ERROR_ILLEGAL_HANDLE = 6;
            /// <summary>
            /// Error code: Incorrect SIM PIN/PUK code is provided. 
            /// </summary>
            public const int WAN_ERROR_INCORRECT_PASSWORD = 7;
            /// <summary>
            /// Error code: The WAN module is not ready. 
            /// </summary>
            public const int WAN_ERROR_MODULE_NOT_READY = 8;
            /// <summary>
            /// Error code: More than one provider is available. 
            /// </summary>
            public const int WAN_ERROR_MORE_OPERATOR = 9;
            /// <summary>
            /// Error code: No mail. 
            /// </summary>
            public const int WAN_ERROR_NOMAIL = 10;
            /// <summary>
            /// Error code:  SIM card not present. 
            /// </summary>
            public const int WAN_ERROR_NOSIM = 11;
            /// <summary>
            /// Error code: Manual connection is not allowed. 
            /// </summary>
            public const int WAN_ERROR_OPERATION_NOT_ALLOW = 12;
            /// <summary>
            /// Error code: No operator is available. 
            /// </summary>
            public const int WAN_ERROR_NO_OPERATOR = 13;
            /// <summary>
            /// Error code: Network is not available. 
            /// </summary>
            public const int WAN_ERROR_NETWORK_NOT_AVAILABLE = 14;
            /// <summary>
            /// Error code: Message type is not supported. 
            /// </summary>
            public const int WAN_ERROR_UNSUPPORT_MESSAGE = 15;
            /// <summary>
            /// Error code: Function does not exist. 
            /// </summary>
            public const int WAN_ERROR_NOT_IMPLEMENT = unchecked((int)0xEEEEEEEE);

            /// <summary>
            /// The SMS address and message buffers use these sizes, and the address array length
            /// must match wan_SMS_ADDRESS's SizeConst.
            /// </summary>
            internal const int WAN_SMS_MAX_ADDRESS_LENGTH = 256;
            internal const int WAN_SMS_MAX_MESSAGE_LENGTH = 1024;
            internal const int WAN_SMS_MAX_PROVIDER_SPECIFIC_LENGTH = 1024;

            // Values of RAS events
            internal const int WAIT_OBJECT_0 = 0;

            // Specifies that the SMS center manages the validity period of the SMS message.
            public const byte WAN_SMS_TP_VP_DEFAULT = 0xA7;

            // Define the max length of SIM password and locking PIN.
            internal const int MaxSimPassword = 128;
            // Define the max number of providers will be get.
            public const int MaxOperatorInfos = 50;
            // Define the max length of IMSI
            internal const int MaxImsiLength = 256;
            // Define the max length of the telephone number
            internal const int MaxTelephoneNumber = 256;
            // Define the max length of RAS number.
            internal const int MaxRasNumber = 32;
            // Define the max length of the access point name.
            internal const int MaxRasAccessPointName = 64;

            // Windows notification message for RAS.
            public const int WM_RASDIALEVENT = 0xCCCD;

            // Maximum length of full user name.
            public const int UNLEN = 256;

            // Maximum length of a password.
            public const int PWLEN = 256;

            // Maximum length of computer name.
            // This value is from Lmcons.h of the Win32 SDK. 
            public const int CNLEN = 15;

            // Maximum length of full domain name.
            // This value is from Lmcons.h of the Win32 SDK. 
            public const int DNLEN = CNLEN;

            /// <summary>
            /// Maximum length of RAS entry name.
            /// </summary>
            public const int RAS_MaxEntryName = 20;

            /// <summary>
            /// Maximum length of the connection phone number.
            /// </summary>
            public const int RAS_MaxPhoneNumber = 128;

            /// <summary>
            /// Maximum length of the connection callback phone number.
            /// </summary>
            public const int RAS_MaxCallbackNumber = 48;

            /// <summary>
            /// Maximum length of a RAS connection user name.
            /// </summary>
            public const int RAS_MaxLoginName = 256;

            /// <summary>
            /// Maximum length of a RAS connection password.
            /// </summary>
            public const int RAS_MaxPassword = 256;

            // Facility select
            internal const int WAN_SIM_LOCK_FACILITY_PIN = 1;

            // MAX length of module info
            public const int MODULEINFO_VENDOR_MAX_LENGTH = 128;
            public const int MODULEINFO_NAME_MAX_LENGTH = 128;
            public const int MODULEINFO_REVISION_MAX_LENGTH = 128;

            // operator info name max length
            public const int MAXLENGTH_OPERATOR_LONG = 32;
            public const int MAXLENGTH_OPERATOR_SHORT = 16;
            public const int MAXLENGTH_OPERATOR_NUMERIC = 16;

            // Max phone number length
            public const int WAN_MAX_ADDRESS_LENGTH = 256;

            /// <summary>
            /// Maximum length for data message size.
            /// </summary>
            public const int SMS_DATAGRAM_SIZE = 140;

            /// <summary>
            /// Value of signal strength when unknown.
            /// </summary>
            public const int WAN_SIGNALSTRENGTH_UNKNOWN = -1;

            /// <summary>
            /// Maximum length for combined device type.
            /// </summary>
            public const int RAS_MaxDeviceType = 16;

            /// <summary>
            /// Maximum length for the unique name for a device.
            /// </summary>
            public const int RAS_MaxDeviceName = 128;

            /// <summary>
            /// The connection is paused.
            /// </summary>
            /// <remarks>
            /// This value is from RASCONNSTATE enum in the public IDE SDK include.
            /// </remarks>
            public const int RASCS_PAUSED = 0x1000;

            /// <summary>
            /// The connection is ended.
            /// </summary>
            /// <remarks>
            /// This value is from RASCONNSTATE enum in the public IDE SDK include.
            /// </remarks>
            public const int RASCS_DONE = 0x2000;

            /// <summary>
            /// Def only holds constants and enums and is never instantiated.
            /// </summary>
            private Def()
            {
            }

            // Enumerators

            public enum ConnectionMode
            {
                /// <summary>
                /// Select a provider for the module.
                /// </summary>
                WAN_CONNECTION_MODE_AUTO = 1,
                /// <summary>
                /// Connect to provider specified by wan_OperatorInfo.
                /// </summary>
                WAN_CONNECTION_MODE_MANUAL = 2,
                /// <summary>
                /// Connect to provider specified by wan_OperatorInfo or select another one if it is not available.
                /// </summary>
                WAN_CONNECTION_MODE_ADAPT = 3,
                /// <summary>
                /// Connect to the provider specificed by wan_OperaterInfo. 
                /// WAN and Telephony APIs will make the connection.
                /// </summary>
                WAN_CONNECTION_MODE_AUTO_RESCAN = 4
            }

            public enum GprsStatus
            {
                /// <summary>
                /// There no GPRS service available.
                /// </summary>
                WAN_STATUS_NOT_AVAILABLE = 1,
                /// <summary>
                /// GPRS service is available.
                /// </summary>
                WAN_GPRS_AVAILABLE,
                /// <summary>
                /// Attached to the GPRS network.
                /// </summary>
                WAN_GPRS_ATTACHED,
                /// <summary>
                /// EGPRS service is available.
                /// </summary>
                WAN_EGPRS_AVAILABLE,
                /// <summary>
                /// Attached to the EGPRS network.
                /// </summary>
                WAN_EGPRS_ATTACHED,
                /// <summary>
                /// UMTS service is available.
                /// </summary>
                WAN_UMTS_AVAILABLE,
                /// <summary>
                /// Attached to the UMTS  network.
                /// </summary>
                WAN_UMTS_ATTACHED,
                /// <summary>
                /// HSDPA service is available.
                /// </summary>
                WAN_HSDPA_AVAILABLE,
                /// <summary>
                /// Attached to the HSDPA  network.
                /// </summary>
                WAN_HSDPA_ATTACHED,
                /// <summary>
                /// HSUPA service is available.
                /// </summary>
                WAN_HSUPA_AVAILABLE,
                /// <summary>
                /// Attached to the HSUPA network.
                /// </summary>
                WAN_HSUPA_ATTACHED,
                /// <summary>
                /// HSPA service is available.
                /// </summary>
                WAN_HSPA_AVAILABLE,
                /// <summary>
                /// Attached to the HSPA network.
                /// </summary>
                WAN_HSPA_ATTACHED,
                /// <summary>
                /// GSM is available.
                /// </summary>
                WAN_GSM_AVAILABLE,
                /// <summary>
                /// GSM is attached.
                /// </summary>
                WAN_GSM_ATTACHED,
                /// <summary>
                /// Wan Station phone could not get the information of GPRS state.
                /// </summary>
                WAN_STATUS_UNSUPPORT = unchecked((int)0xff000001),
            }

            public enum PowerStatus
            {
                /// <summary>
                /// The module power is on.
                /// </summary>
                WAN_MODULE_POWER_ON = 1,
                /// <summary>
                /// The module power is off.
                /// </summary>
                WAN_MODULE_POWER_OFF = 2,
                /// <summary>
                /// The module power status could not be determined.
                /// </summary>
                WAN_MODULE_POWER_UNKNOWN = -1
            }

            // Enumerator that specifies RAS connection state values.
            // The RASCONNSTATE enumeration type defines the state of a remote access connection during the remote 
            // access connection sequence. The RasDial function uses this enumeration.
            public enum RASCONNSTATE
            {

                // Initializing the port.
                RASCS_OpenPort = 0,

                // Port initialization complete.
                RASCS_PortOpened,

                // Connecting to the device.
                RASCS_ConnectDevice,

                // Device connection complete.
                RASCS_DeviceConnected,

                // Connecting to all devices using multilinked connection.
                RASCS_AllDevicesConnected,

                // Connecting to an entry on the RAS server using authentication.
                RASCS_Authenticate,

                // Authentication complete - value from RASCS_PAUSED.
                RASCS_Interactive = RASCS_PAUSED,

                // Authentication has failed - value from RASCS_PAUSED.
                RASCS_RetryAuthentication,

                // A callback request has been issued - value from RASCS_PAUSED.
                RASCS_CallbackSetByCaller,

                // A user is attempting to authenticate with an expired password.
                RASCS_PasswordExpired,

                // Connected to the RAS entry - value from RASCS_DONE.
                RASCS_Connected = RASCS_DONE,

                // Disconnected from the RAS entry.
                RASCS_Disconnected,

                // Continuing the process of opening a port.
                RASCS_AuthNotify = 6,

                // Restarting the process of opening a port.
                RASCS_AuthRetry,

                // Opening a port.
                RASCS_AuthCallback,

                // Changing the password from RASCS_PAUSED.
                RASCS_AuthChangePassword,

                // Starting projection.
                RASCS_AuthProject,

                // Starting count-down.
                RASCS_AuthLinkSpeed,

                // Acknowledging the connection.
                RASCS_AuthAck,

                // Restarting the authentication.
                RASCS_ReAuthenticate,

                // Authentication complete.
                RASCS_Authenticated,

                // Preparing to call back the client.
                RASCS_PrepareForCallback,

                // Waiting for modem response after issuing a 'modem reset' command.
                RASCS_WaitForModemReset,

                // Waiting for callback from RAS server.
                RASCS_WaitForCallback,

                // Projection is complete.
                RASCS_Projected,
            }

            /// <summary>
            /// Authentication types to use to establish the connection.
            /// </summary>
            public enum RasAuthentication
            {
                WAN_RAS_AUTH_DEFAULT = 0,
                WAN_RAS_AUTH_PAP,
                WAN_RAS_AUTH_CHAP
            }

            /// <summary>
            /// Type of notifier for asynchronous connections.
            /// </summary>
            public enum RasDialNotifierType
            {
                NoNotifier = 0,
                WindowHandle = -1
            }

            /// <summary>
            /// Lock status.
            /// </summary>
            public enum SimLockStatus
            {
                /// <summary>
                /// Phone is ready to use.
                /// </summary>
                WAN_SIM_LOCKSTATE_READY = 0,
                /// <summary>
                /// Phone is locked by PIN.
                /// </summary>
                WAN_SIM_LOCKSTATE_PIN,
                /// <summary>
                /// SIM locked by PUK.
                /// </summary>
                WAN_SIM_LOCKSTATE_PUK,
                /// <summary>
                /// Phone is locked by others.
                /// </summary>
                WAN_SIM_LOCKSTATE_OTHER_LOCK = 255
            }

            /// <summary>
            /// SMS address types.
            /// </summary>
            public enum SmsAddressType
            {
                /// <summary>
                /// Unknown format.
                /// </summary>
                WAN_SMSAT_UNKNOWN = 0,
                /// <summary>
                /// International format.
                /// </summary>
                WAN_SMSAT_INTERNATIONAL,
                /// <summary>
                /// National format.
                /// </summary>
                WAN_SMSAT_NATIONAL,
                /// <summary>
                /// Private networking format.
                /// </summary>
                WAN_SMSAT_NETWORKSPECIFIC,
                /// <summary>
                /// A local extension to the provider.
                /// </summary>
                WAN_SMSAT_SUBSCRIBER,
                /// <summary>
                /// Alphanumeric format. 
                /// </summary>
                WAN_SMSAT_ALPHANUMERIC,
                /// <summary>
                /// Abbreviated dialing format. 
                /// </summary>
                WAN_SMSAT_ABBREVIATED
            }

            /// <summary>
            /// Defines the SMS encoding standard.
            /// </summary>
            public enum SmsEncoding
            {
                /// <summary>
                /// The SMS GSM Alphabet as defined in GSM 03.38 Version 6.0.1.
                /// </summary>
                WAN_SMS_ENCODED_GSM = 1,
                /// <summary>
                /// Let Provider automatically select the best encoding method.
                /// </summary>
                WAN_SMS_ENCODED_OPTIMAL = 0,
                /// <summary>
                /// The UCS2 (16-bit character) encoding as defined by third-generation partnership project (3GPP). 
                /// </summary>
                WAN_SMS_ENCODED_UCS2 = 2
            }

            // Flags used for SMS messages.
            [Flags]
            public enum SmsModes
            {
                /// <summary>
                /// Receive messages.
                /// </summary>
                WAN_SMS_MODE_RECEIVE = 1,
                /// <summary>
                /// Send messages.
                /// </summary>
                WAN_SMS_MODE_SEND = 2,
                /// <summary>
                /// Receive and send messages.
                /// </summary>
                WAN_SMS_MODE_RECEIVE_SEND = 3
            }
        }

        /// <summary>
        /// The Api class encapsulates the WANGPRS SDK and 
        /// RAS Dial-up SDK unmanaged code in the WANGPRSLib.dll 
        /// for the .NET Compact Framework.
        /// </summary>
        public sealed class Api
        {
            /// <summary>
            /// Api only exposes static methods and is never instantiated.
            /// </summary>
            private Api()
            { }

            public static int WanGetPowerStatus(out WANGPRSLibNet.Def.PowerStatus powerStatus)
            {
                // powerStatus stays WAN_MODULE_POWER_UNKNOWN unless the call succeeds.
                powerStatus = WANGPRSLibNet.Def.PowerStatus.WAN_MODULE_POWER_UNKNOWN;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                int pw = 0;
                ret = WANGPRSLibNet.NativeMethods.WANGetPowerStatus(ref pw);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    // An undefined power value from the module throws ApplicationException even
                    // though the native call succeeded.
                    if (Enum.IsDefined(typeof(WANGPRSLibNet.Def.PowerStatus), pw))
                    {
                        powerStatus = (WANGPRSLibNet.Def.PowerStatus)pw;
                    }
                    else
                    {
                        throw new ApplicationException("WANGetPowerStatus: powerStatus not defined.");
                    }
                }
                return ret;
            }

            public static int WanSetPowerStatus(WANGPRSLibNet.Def.PowerStatus powerStatus)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                ret = WANGPRSLibNet.NativeMethods.WANSetPowerStatus((int)powerStatus);
                return ret;
            }

            /// <summary>
            /// simHandle stays IntPtr.Zero unless initialization succeeds. Every other SIM call
            /// rejects a zero handle.
            /// </summary>
            public static int WanSimInitialize(out IntPtr simHandle)
            {
                simHandle = IntPtr.Zero;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                IntPtr phSim = IntPtr.Zero;
                ret = WANGPRSLibNet.NativeMethods.WANSIMInitialize(ref phSim);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    simHandle = phSim;
                }
                return ret;
            }

            public static int WanSimDeinitialize(IntPtr simHandle)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (simHandle == IntPtr.Zero)
                {
                    // A zero handle throws instead of reaching native code.
                    throw new ArgumentOutOfRangeException("simHandle");
                }
                ret = WANGPRSLibNet.NativeMethods.WANSIMDeInitialize(simHandle);
                return ret;
            }

            public static int WanSimGetPhoneLockedState(IntPtr simHandle, out WANGPRSLibNet.Def.SimLockStatus simLockStatus)
            {
                // Defaults to OTHER_LOCK, so a failed call never looks like READY.
                simLockStatus = WANGPRSLibNet.Def.SimLockStatus.WAN_SIM_LOCKSTATE_OTHER_LOCK;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                int sls = 0;
                if (simHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("simHandle");
                }
                ret = WANGPRSLibNet.NativeMethods.WANSIMGetPhoneLockedState(simHandle, ref sls);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    // A value from the module outside SimLockStatus throws ApplicationException
                    // instead of returning an undefined enum.
                    if (Enum.IsDefined(typeof(WANGPRSLibNet.Def.SimLockStatus), sls))
                    {
                        simLockStatus = (WANGPRSLibNet.Def.SimLockStatus)sls;
                    }
                    else
                    {
                        throw new ApplicationException("WANSIMGetPhoneLockedState: simLockState not defined.");
                    }
                }

                return ret;
            }

            public static int WanSimGetPinCounter(IntPtr simHandle, out int counter)
            {
                counter = 0;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                int c = 0;
                if (simHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("simHandle");
                }
                ret = WANGPRSLibNet.NativeMethods.WANSIMGetPINCounter(simHandle, ref c);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    counter = c;
                }
                return ret;
            }

            public static int WanSimUnlockPhone(IntPtr simHandle, string password1, string password2)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (simHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("simHandle");
                }
                if (password1 == null)
                {
                    throw new ArgumentNullException("password1");
                }
                // password1 must be 1 to 128 characters. password2 may be null or empty.
                if ((password1 == string.Empty) || (password1.Length > WANGPRSLibNet.Def.MaxSimPassword))
                {
                    throw new ArgumentOutOfRangeException("password1");
                }
                // password2 is only range-checked; null is allowed and means no second password.
                if ((password2 != null) && (password2.Length > WANGPRSLibNet.Def.MaxSimPassword))
                {
                    throw new ArgumentOutOfRangeException("password2");
                }
                // Both buffers are zero-filled and MaxSimPassword (128) bytes long. When password2
                // is null or empty, the second password goes down as all zeros.
                byte[] pw1SimPassword = new byte[WANGPRSLibNet.Def.MaxSimPassword];
                byte[] pw2UnLockPhonePassword = new byte[WANGPRSLibNet.Def.MaxSimPassword];
                ASCIIEncoding encoding = new ASCIIEncoding();
                encoding.GetBytes(password1, 0, password1.Length, pw1SimPassword, 0);
                if ((password2 != null) && (password2.Length > 0))
                {
                    encoding.GetBytes(password2, 0, password2.Length, pw2UnLockPhonePassword, 0);
                }
                ret = WANGPRSLibNet.NativeMethods.WANSIMUnLockPhone(simHandle, pw1SimPassword, pw2UnLockPhonePassword);
                return ret;
            }

            public static int WanSimChangeLockingPassword(IntPtr simHandle, string oldPassword, string newPassword)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (simHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("simHandle");
                }
                if (oldPassword == null)
                {
                    throw new ArgumentNullException("oldPassword");
                }
                // Both the old and the new PIN must be 1 to 128 characters.
                if ((oldPassword == string.Empty) || (oldPassword.Length > WANGPRSLibNet.Def.MaxSimPassword))
                {
                    throw new ArgumentOutOfRangeException("oldPassword");
                }
                if (newPassword == null)
                {
                    throw new ArgumentNullException("newPassword");
                }
                if ((newPassword == string.Empty) || (newPassword.Length > WANGPRSLibNet.Def.MaxSimPassword))
                {
                    throw new ArgumentOutOfRangeException("newPassword");
                }
                byte[] oldPW = new byte[WANGPRSLibNet.Def.MaxSimPassword];
                byte[] newPW = new byte[WANGPRSLibNet.Def.MaxSimPassword];
                ASCIIEncoding encoding = new ASCIIEncoding();
                encoding.GetBytes(oldPassword, 0, oldPassword.Length, oldPW, 0);
                encoding.GetBytes(newPassword, 0, newPassword.Length, newPW, 0);
                // Only the PIN facility is changed here. Other lock facilities are not reachable
                // through this wrapper.
                ret = WANGPRSLibNet.NativeMethods.WANSIMChangeLockingPassword(simHandle, WANGPRSLibNet.Def.WAN_SIM_LOCK_FACILITY_PIN, oldPW, newPW);
                return ret;
            }

            public static int WanSimSetLockingStatus(IntPtr simHandle, string password, bool enableLocking)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (simHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("simHandle");
                }
                if (password == null)
                {
                    throw new ArgumentNullException("password");
                }
                if ((password.Length == 0) || (password.Length > WANGPRSLibNet.Def.MaxSimPassword))
                {
                    throw new ArgumentOutOfRangeException("password");
                }
                byte[] simPassword = new byte[WANGPRSLibNet.Def.MaxSimPassword];
                ASCIIEncoding encoding = new ASCIIEncoding();
                encoding.GetBytes(password, 0, password.Length, simPassword, 0);
                // enableLocking is passed straight through. The PIN is needed both to turn locking
                // on and to turn it off.
                ret = WANGPRSLibNet.NativeMethods.WANSIMSetLockingStatus(simHandle, WANGPRSLibNet.Def.WAN_SIM_LOCK_FACILITY_PIN, simPassword, enableLocking);
                return ret;
            }

            public static int WanSimGetLockingStatus(IntPtr simHandle, string password, out bool enableLocking)
            {
                // On any failure enableLocking reports true, so a failed query reads as locked.
                enableLocking = true;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                bool lockSettings = true;
                if (simHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("simHandle");
                }
                if (password == null)
                {
                    throw new ArgumentNullException("password");
                }
                if ((password.Length == 0) || (password.Length > WANGPRSLibNet.Def.MaxSimPassword))
                {
                    throw new ArgumentOutOfRangeException("password");
                }
                byte[] simPW = new byte[WANGPRSLibNet.Def.MaxSimPassword];

                ASCIIEncoding encoding = new ASCIIEncoding();
                encoding.GetBytes(password, 0, password.Length, simPW, 0);
                ret = WANGPRSLibNet.NativeMethods.WANSIMGetLockingStatus(simHandle, WANGPRSLibNet.Def.WAN_SIM_LOCK_FACILITY_PIN, simPW, ref lockSettings);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    enableLocking = lockSettings;
                }

                return ret;
            }

            public static int WanGetModuleInfo(out WANGPRSLibNet.WanModuleInfo moduleInfo)
            {
                moduleInfo = null;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                WANGPRSLibNet.wan_ModuleInfo info = new WANGPRSLibNet.wan_ModuleInfo();
                ret = WANGPRSLibNet.NativeMethods.WANGetModuleInfo(ref info);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    // moduleInfo stays null unless the native call succeeds.
                    moduleInfo = new WanModuleInfo(ref info);
                }
                return ret;
            }

            public static int WanGetImei(out string imei)
            {
                imei = "";
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                // The buffer is 128 bytes. The native side gets its size through length, but the
                // returned length is not used; trailing zero bytes are trimmed instead.
                byte[] data = new byte[128];
                int length = data.Length;
                ret = WANGPRSLibNet.NativeMethods.WANGetIMEI(data, ref length);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    char[] chars = new char[encoding.GetCharCount(data, 0, data.Length)];
                    encoding.GetChars(data, 0, data.Length, chars, 0);
                    string tmpStr = new string(chars);
                    imei = tmpStr.TrimEnd(new char[] { '\0' });
                }

                return ret;
            }

            public static int WanGetImsi(out string imsi)
            {
                imsi = "";
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                byte[] data = new byte[WANGPRSLibNet.Def.MaxImsiLength];
                int length = data.Length;
                ret = WANGPRSLibNet.NativeMethods.WANGetIMSI(data, ref length);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    char[] chars = new char[encoding.GetCharCount(data, 0, data.Length)];
                    encoding.GetChars(data, 0, data.Length, chars, 0);
                    string tmpStr = new string(chars);
                    imsi = tmpStr.TrimEnd(new char[] { '\0' });
                }

                return ret;
            }

            public static int WanGetTelephoneNumber(out string telephoneNumber)
            {
                telephoneNumber = "";
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                // The result is trimmed of zero padding like the IMEI.
                byte[] data = new byte[WANGPRSLibNet.Def.MaxTelephoneNumber];
                int length = data.Length;
                ret = WANGPRSLibNet.NativeMethods.WANGetTelNum(data, ref length);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    char[] chars = new char[encoding.GetCharCount(data, 0, data.Length)];
                    encoding.GetChars(data, 0, data.Length, chars, 0);
                    string tmpStr = new string(chars);
                    telephoneNumber = tmpStr.TrimEnd(new char[] { '\0' });
                }
                return ret;
            }

            public static int WanGetRssi(out WANGPRSLibNet.WanRssi rssi)
            {
                rssi = null;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                // WanRssi is a sequential-layout class, so it is passed by reference and the
                // native call fills its three int fields in declaration order: min, max, current.
                WANGPRSLibNet.WanRssi signal = new WANGPRSLibNet.WanRssi();
                ret = WANGPRSLibNet.NativeMethods.WANGetRSSI(signal);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    // rssi stays null on failure.
                    rssi = signal;
                }
                return ret;
            }

            public static int WanGetOperatorList(out WANGPRSLibNet.WanOperatorInfo[] operatorInfos, int maxOperatorInfos)
            {
                operatorInfos = null;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                // maxOperatorInfos must be between 1 and Def.MaxOperatorInfos (50). Otherwise the
                // call throws before touching the module.
                if ((maxOperatorInfos <= 0) || (maxOperatorInfos > WANGPRSLibNet.Def.MaxOperatorInfos))
                {
                    throw new ArgumentOutOfRangeException("maxOperatorInfos");
                }
                // The native side writes packed wan_OperatorInfo records into this flat buffer.
                // With 64-byte records and maxOperatorInfos at its limit of 50, the buffer is 3200
                // bytes.
                byte[] buf = new byte[WANGPRSLibNet.wan_OperatorInfo.GetSize() * maxOperatorInfos];

                int num = 0;
                ret = WANGPRSLibNet.NativeMethods.WANGetOperatorList(buf, maxOperatorInfos, ref num);
                // WAN_ERROR_MORE_OPERATOR is treated like success: the buffer still holds a usable
                // list, and that code is returned to the caller unchanged.
                if ((ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS) || (ret == WANGPRSLibNet.Def.WAN_ERROR_MORE_OPERATOR))
                {
                    // A zero count leaves operatorInfos null even on success, so callers must
                    // check for null rather than for an empty array.
                    if (num != 0)
                    {
                        // Never yields more entries than the caller allowed. If the module reports
                        // 7 operators and maxOperatorInfos is 5, only the first 5 are returned.
                        int count = (num < maxOperatorInfos) ? num : maxOperatorInfos;
                        WanOperatorInfo[] infos = new WanOperatorInfo[count];
                        int size = WANGPRSLibNet.wan_OperatorInfo.GetSize() * count;
                        IntPtr ptr = IntPtr.Zero;
                        try
                        {
                            // The managed buffer is copied into unmanaged memory so PtrToStructure
                            // can unmarshal each record. The finally block frees this memory even
                            // if a record fails to convert.
                            ptr = Marshal.AllocHGlobal(size);
                            int position = 0;
                            // Copies size bytes, which is GetSize() times the records returned,
                            // never more than the buffer holds.
                            Marshal.Copy(buf, 0, ptr, size);
                            for (int i = 0; i < infos.Length; i++)
                            {
                                // Each record is read at a fixed stride of GetSize() bytes from
                                // the start of the unmanaged copy. With the current field sizes
                                // one record is 32 + 16 + 16 = 64 bytes, so the third record
                                // starts at offset 128. The address is built from ToInt64(), so it
                                // holds a pointer of any width.
                                infos[i] = new WanOperatorInfo((WANGPRSLibNet.wan_OperatorInfo)Marshal.PtrToStructure(new IntPtr(ptr.ToInt64() + position), typeof(WANGPRSLibNet.wan_OperatorInfo)));
                                position += WANGPRSLibNet.wan_OperatorInfo.GetSize();
                            }
                            operatorInfos = infos;
                        }
                        finally
                        {
                            if (ptr != IntPtr.Zero)
                            {
                                Marshal.FreeHGlobal(ptr);
                            }
                        }
                    }
                }

                return ret;
            }

            public static int WanGetOperatorConnectionMode(out WANGPRSLibNet.Def.ConnectionMode connectionMode)
            {
                connectionMode = WANGPRSLibNet.Def.ConnectionMode.WAN_CONNECTION_MODE_AUTO;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                int mode = 0;
                ret = WANGPRSLibNet.NativeMethods.WANGetOperatorConnectionMode(ref mode);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    // An undefined mode from the module throws rather than being cast.
                    if (Enum.IsDefined(typeof(WANGPRSLibNet.Def.ConnectionMode), mode))
                    {
                        connectionMode = (WANGPRSLibNet.Def.ConnectionMode)mode;
                    }
                    else
                    {
                        throw new ApplicationException("WANGetOperatorConnectionMode: connectionMode not defined.");
                    }
                }
                return ret;
            }

            public static int WanSetOperatorConnectionMode(WANGPRSLibNet.Def.ConnectionMode mode, WANGPRSLibNet.WanOperatorInfo operatorInfo)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                // MANUAL and ADAPT name a specific operator, so they need operatorInfo. AUTO and
                // AUTO_RESCAN accept null.
                if ((mode == WANGPRSLibNet.Def.ConnectionMode.WAN_CONNECTION_MODE_MANUAL) || (mode == WANGPRSLibNet.Def.ConnectionMode.WAN_CONNECTION_MODE_ADAPT))
                {
                    if (operatorInfo == null)
                    {
                        throw new ArgumentNullException("operatorInfo");
                    }
                }

                if (operatorInfo != null)
                {
                    // The raw struct kept from the operator list is passed back by reference, so
                    // the module sees its own byte arrays unchanged.
                    ret = WANGPRSLibNet.NativeMethods.WANSetOperatorConnectionMode((int)mode, ref operatorInfo.wanOperatorInfo);
                }
                else
                {
                    // With no operator given, a default struct is passed whose byte arrays are
                    // null.
                    WANGPRSLibNet.wan_OperatorInfo info = new WANGPRSLibNet.wan_OperatorInfo();
                    ret = WANGPRSLibNet.NativeMethods.WANSetOperatorConnectionMode((int)mode, ref info);
                }
                return ret;
            }

            public static int WanGetCurrentOperator(out WANGPRSLibNet.WanOperatorInfo operatorInfo, out WANGPRSLibNet.Def.GprsStatus gprsStatus)
            {
                operatorInfo = null;
                gprsStatus = WANGPRSLibNet.Def.GprsStatus.WAN_STATUS_NOT_AVAILABLE;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                WANGPRSLibNet.wan_OperatorInfo info = new WANGPRSLibNet.wan_OperatorInfo();
                int status = 0;
                ret = WANGPRSLibNet.NativeMethods.WANGetCurrentOperator(ref info, ref status);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    // The GPRS status is checked before operatorInfo is built, so an undefined
                    // status throws and leaves operatorInfo null.
                    if (Enum.IsDefined(typeof(WANGPRSLibNet.Def.GprsStatus), status))
                    {
                        gprsStatus = (WANGPRSLibNet.Def.GprsStatus)status;
                    }
                    else
                    {
                        throw new ApplicationException("WANGetCurrentOperator: gprsState not defined.");
                    }
                    // Get operator info
                    operatorInfo = new WANGPRSLibNet.WanOperatorInfo(info);
                }

                return ret;
            }

            public static int WanGetCurrentOperatorID(out WANGPRSLibNet.WanOperatorInfo operatorInfo, out WANGPRSLibNet.Def.GprsStatus gprsStatus)
            {
                operatorInfo = null;
                gprsStatus = WANGPRSLibNet.Def.GprsStatus.WAN_STATUS_NOT_AVAILABLE;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                WANGPRSLibNet.wan_OperatorInfo info = new WANGPRSLibNet.wan_OperatorInfo();
                int status = 0;
                ret = WANGPRSLibNet.NativeMethods.WANGetCurrentOperatorID(ref info, ref status);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    // Same rule as WanGetCurrentOperator: an undefined status throws before any
                    // operator info is built.
                    if (Enum.IsDefined(typeof(WANGPRSLibNet.Def.GprsStatus), status))
                    {
                        gprsStatus = (WANGPRSLibNet.Def.GprsStatus)status;
                    }
                    else
                    {
                        throw new ApplicationException("WANGetCurrentOperatorID: gprsState not defined.");
                    }
                    // Get operator info
                    operatorInfo = new WANGPRSLibNet.WanOperatorInfo(info);
                }
                return ret;
            }

            public static int WanSetRasSetting(string entryName, string number, string accessPointName)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (entryName == null)
                {
                    throw new ArgumentNullException("entryName");
                }
                // The entry name must be 1 to RAS_MaxEntryName (20) characters, the number 1 to
                // 32, and the APN 1 to 64.
                if ((entryName.Length == 0) || (entryName.Length > WANGPRSLibNet.Def.RAS_MaxEntryName))
                {
                    throw new ArgumentOutOfRangeException("entryName");
                }
                if (number == null)
                {
                    throw new ArgumentNullException("number");
                }
                if ((number.Length == 0) || (number.Length > WANGPRSLibNet.Def.MaxRasNumber))
                {
                    throw new ArgumentOutOfRangeException("number");
                }
                if (accessPointName == null)
                {
                    throw new ArgumentNullException("accessPointName");
                }
                if ((accessPointName.Length == 0) || (accessPointName.Length > WANGPRSLibNet.Def.MaxRasAccessPointName))
                {
                    throw new ArgumentOutOfRangeException("accessPointName");
                }
                // copy strings

                byte[] name = new byte[WANGPRSLibNet.Def.RAS_MaxEntryName];
                byte[] num = new byte[WANGPRSLibNet.Def.MaxRasNumber];
                byte[] apn = new byte[WANGPRSLibNet.Def.MaxRasAccessPointName];

                ASCIIEncoding encoding = new ASCIIEncoding();
                // Each value goes into a zero-filled ASCII buffer exactly as long as its limit.
                encoding.GetBytes(entryName, 0, entryName.Length, name, 0);
                encoding.GetBytes(number, 0, number.Length, num, 0);
                encoding.GetBytes(accessPointName, 0, accessPointName.Length, apn, 0);

                ret = WANGPRSLibNet.NativeMethods.WANSetRASSetting(name, num, apn);

                return ret;
            }

            public static int WanSetRasSettingEx(string entryName, string number, string accessPointName, string loginName, string password, WANGPRSLibNet.Def.RasAuthentication authType)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (entryName == null)
                {
                    throw new ArgumentNullException("entryName");
                }
                if ((entryName.Length == 0) || (entryName.Length > WANGPRSLibNet.Def.RAS_MaxEntryName))
                {
                    throw new ArgumentOutOfRangeException("entryName");
                }
                if (number == null)
                {
                    throw new ArgumentNullException("number");
                }
                if ((number.Length == 0) || (number.Length > WANGPRSLibNet.Def.MaxRasNumber))
                {
                    throw new ArgumentOutOfRangeException("number");
                }
                if (accessPointName == null)
                {
                    throw new ArgumentNullException("accessPointName");
                }
                if ((accessPointName.Length == 0) || (accessPointName.Length > WANGPRSLibNet.Def.MaxRasAccessPointName))
                {
                    throw new ArgumentOutOfRangeException("accessPointName");
                }
                // The login name and password may be null or empty, up to 256 characters each.
                if ((loginName != null) && (loginName.Length > WANGPRSLibNet.Def.RAS_MaxLoginName))
                {
                    throw new ArgumentOutOfRangeException("loginName");
                }
                if ((password != null) && (password.Length > WANGPRSLibNet.Def.RAS_MaxPassword))
                {
                    throw new ArgumentOutOfRangeException("password");
                }
                byte[] name = new byte[WANGPRSLibNet.Def.RAS_MaxEntryName];
                byte[] num = new byte[WANGPRSLibNet.Def.MaxRasNumber];
                byte[] apn = new byte[WANGPRSLibNet.Def.MaxRasAccessPointName];
                byte[] login = new byte[WANGPRSLibNet.Def.RAS_MaxLoginName];
                byte[] passw = new byte[WANGPRSLibNet.Def.RAS_MaxPassword];
                ASCIIEncoding encoding = new ASCIIEncoding();
                encoding.GetBytes(entryName, 0, entryName.Length, name, 0);
                encoding.GetBytes(number, 0, number.Length, num, 0);
                encoding.GetBytes(accessPointName, 0, accessPointName.Length, apn, 0);
                if (loginName != null)
                {
                    encoding.GetBytes(loginName, 0, loginName.Length, login, 0);
                }
                else
                {
                    // A null login is sent as a null pointer rather than an empty buffer, and the
                    // same goes for the password.
                    login = null;
                }
                if (password != null)
                {
                    encoding.GetBytes(password, 0, password.Length, passw, 0);
                }
                else
                {
                    passw = null;
                }
                ret = WANGPRSLibNet.NativeMethods.WANSetRASSettingEx(name, num, apn, login, passw, (int)authType);
                return ret;
            }

            public static int WanRasConnect(out int rasResult, WANGPRSLibNet.RasDialParams rasDialParams, WANGPRSLibNet.Def.RasDialNotifierType notifierType, IntPtr windowHandle, out IntPtr rasConnection)
            {
                rasResult = 0;
                rasConnection = IntPtr.Zero;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (rasDialParams == null)
                {
                    throw new ArgumentNullException("rasDialParams");
                }
                // A window-handle notifier needs a real window to post WM_RASDIALEVENT to.
                // NoNotifier accepts IntPtr.Zero.
                if (notifierType == WANGPRSLibNet.Def.RasDialNotifierType.WindowHandle)
                {
                    if (windowHandle == IntPtr.Zero)
                    {
                        throw new ArgumentOutOfRangeException("windowHandle");
                    }
                }

                int errorCode = 0;
                IntPtr tmpConn = IntPtr.Zero;

                // The dial parameters are passed as a copy of the struct. Any changes the native
                // side makes do not flow back into rasDialParams.
                WANGPRSLibNet.RASDIALPARAMS p = rasDialParams.DialParams;
                // The notifier type is cast to uint, so WindowHandle (-1) goes down as 0xFFFFFFFF
                // and NoNotifier as 0.
                ret = WANGPRSLibNet.NativeMethods.WANRASConnect(ref errorCode, ref p, (uint)notifierType, windowHandle, ref tmpConn);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    // rasResult and rasConnection are set only on success. Keep the handle for
                    // WanRasGetConnectStatus and WanRasDisconnect.
                    rasResult = errorCode;
                    rasConnection = tmpConn;
                }

                return ret;
            }

            public static int WanRasDisconnect(out int rasResult, IntPtr rasConnection)
            {
                rasResult = 0;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                int errorCode = 0;
                if (rasConnection == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("rasConnection");
                }
                ret = WANGPRSLibNet.NativeMethods.WANRASDisConnect(ref errorCode, rasConnection);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    rasResult = errorCode;
                }
                return ret;
            }

            public static int WanRasGetConnectStatus(out WANGPRSLibNet.RasConnStatusEx connStatus, IntPtr rasConnection)
            {
                connStatus = null;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (rasConnection == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("rasConnection");
                }
                WANGPRSLibNet.RASCONNSTATUSEX status = new WANGPRSLibNet.RASCONNSTATUSEX();
                // Init must run before the call. It sets dwSize and allocates the fixed-size char
                // arrays the marshaller needs for the native side to fill.
                status.Init();
                ret = WANGPRSLibNet.NativeMethods.WANRASGetConnectStatus(rasConnection, ref status);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    connStatus = new WANGPRSLibNet.RasConnStatusEx(ref status);
                }
                return ret;
            }

            public static int WanSmsOpen(out IntPtr smsHandle, WANGPRSLibNet.Def.SmsModes smsModes, out IntPtr messageAvailableEvent)
            {
                smsHandle = IntPtr.Zero;
                messageAvailableEvent = IntPtr.Zero;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                IntPtr tmpSms = IntPtr.Zero;
                IntPtr tmpMssgEvent = IntPtr.Zero;
                ret = WANGPRSLibNet.NativeMethods.WANSmsOpen(ref tmpSms, (int)smsModes, ref tmpMssgEvent);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    smsHandle = tmpSms;
                    // The message-available event is handed out only when the receive bit is set.
                    // WAN_SMS_MODE_RECEIVE_SEND (3) includes that bit, but WAN_SMS_MODE_SEND (2)
                    // leaves the event at IntPtr.Zero.
                    if ((smsModes & WANGPRSLibNet.Def.SmsModes.WAN_SMS_MODE_RECEIVE) == WANGPRSLibNet.Def.SmsModes.WAN_SMS_MODE_RECEIVE)
                    {
                        messageAvailableEvent = tmpMssgEvent;
                    }
                }
                return ret;
            }

            public static int WanSmsClose(IntPtr smsHandle)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (smsHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("smsHandle");
                }
                ret = WANGPRSLibNet.NativeMethods.WANSmsClose(smsHandle);
                return ret;
            }

            public static int WANSmsGetSmsCenterAddress(IntPtr smsHandle, out WanSmsAddress centerAddress)
            {
                centerAddress = null;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                WANGPRSLibNet.wan_SMS_ADDRESS info = new WANGPRSLibNet.wan_SMS_ADDRESS();
                if (smsHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("smsHandle");
                }
                ret = WANGPRSLibNet.NativeMethods.WANSmsGetSMSC(smsHandle, ref info);
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    if (Enum.IsDefined(typeof(WANGPRSLibNet.Def.SmsAddressType), info.addressType))
                    {
                        // The address type is checked before the address is built, so an undefined
                        // type throws and leaves centerAddress null.
                        centerAddress = new WanSmsAddress(ref info);
                    }
                    else
                    {
                        throw new ApplicationException("WANSmsGetSMSC: addressType not defined.");
                    }
                }

                return ret;
            }

            public static int WanSmsSetSmsCenterAddress(IntPtr smsHandle, WanSmsAddress centerAddress)
            {
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                if (smsHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("smsHandle");
                }
                if (centerAddress == null)
                {
                    // The exception reports the parameter name as smsCenterAddress.
                    throw new ArgumentNullException("smsCenterAddress");
                }
                // Only the Address text is passed on. The native call always receives
                // WAN_SMSAT_UNKNOWN, whatever AddressType the caller set.
                WANGPRSLibNet.wan_SMS_ADDRESS info = new WANGPRSLibNet.wan_SMS_ADDRESS(WANGPRSLibNet.Def.SmsAddressType.WAN_SMSAT_UNKNOWN, centerAddress.Address);
                ret = WANGPRSLibNet.NativeMethods.WANSmsSetSMSC(smsHandle, ref info);

                return ret;
            }

            public static int WanSmsReceiveMessage(IntPtr smsHandle, out WanSmsAddress senderAddress, out DateTime received, out string message)
            {
                senderAddress = null;
                // received holds the current local time until a successful read replaces it. Check
                // the return code before trusting it.
                received = DateTime.Now;
                message = string.Empty;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                WANGPRSLibNet.wan_SMS_ADDRESS info = new WANGPRSLibNet.wan_SMS_ADDRESS();
                WANGPRSLibNet.SYSTEMTIME t = new WANGPRSLibNet.SYSTEMTIME();
                byte[] data = new byte[WANGPRSLibNet.Def.WAN_SMS_MAX_MESSAGE_LENGTH];
                
                int dataLength = 0;
                string tmpStr = string.Empty;
                
                if (smsHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("smsHandle");
                }

                // No SMSC address or provider-specific buffer is requested, so IntPtr.Zero and a
                // size of 0 are passed for them.
                ret = WANGPRSLibNet.NativeMethods.WANSmsRecvMessage(smsHandle, IntPtr.Zero, ref info, ref t, data, data.Length, IntPtr.Zero, 0, ref dataLength);
                
                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    senderAddress = new WanSmsAddress(ref info);
 
                    // Milliseconds and day of week are dropped. A zero year, month or day from the
                    // module makes the DateTime constructor throw ArgumentOutOfRangeException,
                    // even though the native call succeeded.
                    received = new DateTime(t.wYear, t.wMonth, t.wDay, t.wHour, t.wMinute, t.wSecond);
  
                    // Get message data
                    if (dataLength > 0)
                    {
                        ASCIIEncoding encoding = new ASCIIEncoding();
                        // The whole 1024-byte buffer is decoded, not just dataLength bytes. The
                        // trailing zero padding is then trimmed, so text stops at the last
                        // non-zero byte.
                        char[] chars = new char[encoding.GetCharCount(data, 0, data.Length)];
                        encoding.GetChars(data, 0, data.Length, chars, 0);
                        tmpStr = new string(chars);
                        tmpStr = tmpStr.TrimEnd(new char[] { '\0' });
                    }
                    message = tmpStr;
                }

                return ret;
            }

            public static int WanSmsSendMessage(IntPtr smsHandle, WanSmsAddress receiverAddress, byte validityPeriod, string message, out int messageID)
            {
                messageID = 0;
                int ret = WANGPRSLibNet.Def.WAN_ERROR_FAIL;
                int iMessageID = 0;
                if (smsHandle == IntPtr.Zero)
                {
                    throw new ArgumentOutOfRangeException("smsHandle");
                }
                if (receiverAddress == null)
                {
                    throw new ArgumentNullException("receiverAddress");
                }
                if (message == null)
                {
                    throw new ArgumentNullException("message");
                }
                // The limit is counted in characters, from 1 to WAN_SMS_MAX_MESSAGE_LENGTH (1024).
                // Any segmentation is left to the native side.
                if ((message.Length == 0) || (message.Length > WANGPRSLibNet.Def.WAN_SMS_MAX_MESSAGE_LENGTH))
                {
                    throw new ArgumentOutOfRangeException("message");
                }
                // Convert input to unmanaged types
                WANGPRSLibNet.wan_SMS_ADDRESS receiver = new WANGPRSLibNet.wan_SMS_ADDRESS(WANGPRSLibNet.Def.SmsAddressType.WAN_SMSAT_UNKNOWN, receiverAddress.Address);

                ASCIIEncoding encoding = new ASCIIEncoding();
                char[] chars = message.ToCharArray();
                // ASCIIEncoding produces one byte per character and replaces non-ASCII characters
                // with '?'. A 160-character message therefore becomes 160 bytes.
                int numBytes = encoding.GetByteCount(chars, 0, chars.Length);
                byte[] messageData = new byte[numBytes];
                encoding.GetBytes(chars, 0, chars.Length, messageData, 0);

                // A zero-filled provider-specific block of WAN_SMS_MAX_PROVIDER_SPECIFIC_LENGTH
                // bytes is always sent along.
                byte[] providerData = new byte[WANGPRSLibNet.Def.WAN_SMS_MAX_PROVIDER_SPECIFIC_LENGTH];

                // The data is always sent as GSM encoding, with no SMSC override and options set
                // to 0.
                ret = WANGPRSLibNet.NativeMethods.WANSmsSendMessage(smsHandle, IntPtr.Zero, ref receiver, validityPeriod, messageData, numBytes, providerData, providerData.Length, (int)WANGPRSLibNet.Def.SmsEncoding.WAN_SMS_ENCODED_GSM, 0, ref iMessageID);

                if (ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                {
                    messageID = iMessageID;
                }

                return ret;
            }

        }

        #endregion

        #region Support structs
        // Structure to define create parameters of the system time, UTC format.
        internal struct SYSTEMTIME
        {
            internal System.Int16 wYear;
            internal System.Int16 wMonth;
            internal System.Int16 wDayOfWeek;
            internal System.Int16 wDay;
            internal System.Int16 wHour;
            internal System.Int16 wMinute;
            internal System.Int16 wSecond;
            internal System.Int16 wMilliseconds;
        }

        /// <summary>
        /// Structure to define info about the module.
        /// </summary>
        internal struct wan_ModuleInfo
        {
            /// <summary>
            /// Vendor of the GSM or CDMA2000 module.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WANGPRSLibNet.Def.MODULEINFO_VENDOR_MAX_LENGTH)]
            internal byte[] szVendor;
            /// <summary>
            /// Name of the GSM or CDMA200 module.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WANGPRSLibNet.Def.MODULEINFO_NAME_MAX_LENGTH)]
            internal byte[] szName;
            /// <summary>
            /// Revision number of the GSM or CDMA2000 module.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WANGPRSLibNet.Def.MODULEINFO_REVISION_MAX_LENGTH)]
            internal byte[] szRevision;
        }

        #endregion

        #region Other support classes

        /// <summary>
        /// Desired reset state after the event object is signaled.
        /// </summary>
        public enum EventResetMode
        {
            AutoReset = 0,
            ManualReset = 1
        }

        /// <summary>
        /// The EventWaitHandle class allows threads to communicate 
        /// with each other based on a shared resource.
        /// </summary>
        /// <remarks>
        /// This is a stripped down version of the ManualResetEvent managed class for use on the .NET Compact Framework v1.0.
        /// </remarks>
        public class EventWaitHandle : System.Threading.WaitHandle
        {
            public const int WaitTimeout = 0x00000102;

            internal EventWaitHandle()
            {
                // Starts with no native event. Close skips handles equal to InvalidHandle.
                Handle = InvalidHandle;
            }

            public EventWaitHandle(IntPtr handle)
            {
                Handle = handle;
            }

            /// <summary>
            /// Initializes a new instance of the EventWaitHandle class with default values for security and name.
            /// </summary>
            /// <param name="initialState">Whether the initial state is signaled.</param>
            /// <param name="mode">The reset mode: AutoReset is 0, ManualReset is 1.</param>
            public EventWaitHandle(bool initialState, EventResetMode mode)
            {
                // ManualReset maps to bManualReset = true. AutoReset releases a single waiter per
                // Set.
                Handle = NativeMethods.CreateEvent(IntPtr.Zero, (mode == EventResetMode.ManualReset), initialState, null);
            }

            /// <summary>
            /// Initializes a new instance of the EventWaitHandle class with default value for security.
            /// </summary>
            /// <param name="initialState">Whether the initial state is signaled.</param>
            /// <param name="mode">The reset mode: AutoReset is 0, ManualReset is 1.</param>
            /// <param name="name">A name for the event.</param>
            public EventWaitHandle(bool initialState, EventResetMode mode, string name)
            {
                Handle = NativeMethods.CreateEvent(IntPtr.Zero, (mode == EventResetMode.ManualReset), initialState, name);
            }

            /// <summary>
            /// Sets the state of the event to signaled, allowing one or more waiting threads to proceed.
            /// </summary>
            /// <returns>True upon success; otherwise false.</returns>
            /// <remarks>For a manual-reset event object, all threads that are waiting on the event object 
            /// can proceed. For an auto-reset event object, one waiting thread can proceed.
            /// </remarks>
            public bool Set()
            {
                return NativeMethods.EventModify(Handle, NativeMethods.EVENT.SET);
            }

            /// <summary>
            /// Sets the state of the event to non-signaled, allowing threads to wait for the event to become signaled.
            /// </summary>
            /// <returns>True upon success; otherwise false.</returns>
            public bool Reset()
            {
                return NativeMethods.EventModify(Handle, NativeMethods.EVENT.RESET);
            }

            /// <summary>
            /// Wait for any one 
            /// </summary>
            /// <param name="waitHandles">Array containing one or more EventWaitHandle objects.</param>
            /// <returns>WaitTimeout if no handle is signaled; otherwise index of the signaled event.</returns>
            public static int WaitAny(System.Threading.WaitHandle[] waitHandles)
            {
                // Waits without a time limit.
                return WaitAny(waitHandles, System.Threading.Timeout.Infinite, false);
            }

            /// <summary>
            /// Waits for any of the elements in the specified array to receive a signal.
            /// </summary>
            /// <param name="waitHandles">Array containing one or more EventWaitHandle objects.</param>
            /// <param name="millisecondsTimeout">Number of milliseconds to wait or Timeout.Infinite (-1) to wait indefinitely.</param>
            /// <param name="exitContext">not implemented</param>
            /// <returns>WaitTimeout if no handle is signaled; otherwise index of the signaled event.</returns>
            public static int WaitAny(System.Threading.WaitHandle[] waitHandles, int millisecondsTimeout, bool exitContext)
            {
                IntPtr[] handles = new IntPtr[waitHandles.Length];
                for (int i = 0; i < handles.Length; i++)
                {
                    // Any WaitHandle is accepted; only its native Handle value is used.
                    handles[i] = waitHandles[i].Handle;
                }

                // Returns WAIT_OBJECT_0 plus the index of the signalled handle, or WaitTimeout
                // (0x102) when time runs out. exitContext is ignored.
                return NativeMethods.WaitForMultipleObjects(handles.Length, handles, false, millisecondsTimeout);
            }

            /// <summary>
            /// Blocks the current thread until the current EventWaitHandle receives a signal.
            /// </summary>
            /// <returns>True if the event is signaled; otherwise, false.</returns>
            public override bool WaitOne()
            {
                return WaitOne(System.Threading.Timeout.Infinite, false);
            }

            /// <summary>
            /// Blocks the current thread until the current EventWaitHandle receives a signal 
            /// or the time-out interval elapses.
            /// </summary>
            /// <param name="millisecondsTimeout">Number of milliseconds to wait or Timeout.Infinite (-1) to wait indefinitely.</param>
            /// <param name="exitContext">not implemented</param>
            /// <returns>True if the event is signaled prior to the termination of the method; otherwise, false.</returns>
            public override bool WaitOne(int millisecondsTimeout, bool exitContext)
            {
                int err = NativeMethods.WaitForSingleObject(Handle, millisecondsTimeout);
                // Only WAIT_OBJECT_0 counts as signalled, so a timeout and a wait failure both
                // return false.
                return ((err == WANGPRSLibNet.Def.WAIT_OBJECT_0));
            }

            /// <summary>
            /// Releases the native event handle.
            /// </summary>
            public override void Close()
            {
                // After closing, the handle is reset to InvalidHandle, so a second Close does
                // nothing.
                if (Handle != InvalidHandle)
                {
                    NativeMethods.CloseHandle(Handle);
                    Handle = InvalidHandle;
                }
            }

            #region Private members
            internal static class NativeMethods
            {
                internal enum EVENT
                {
                    PULSE = 1,
                    RESET = 2,
                    SET = 3
                }

                [DllImport("coredll.dll", SetLastError = true)]
                internal static extern bool EventModify(IntPtr hEvent, EVENT ef);

                [DllImport("coredll", SetLastError = true)]
                internal static extern IntPtr CreateEvent(
                    /* LPSECURITY_ATTRIBUTES */ IntPtr lpEventAttributes,	// SD
                    bool bManualReset,	                        		    // reset type
                    bool bInitialState,	                        		    // initial state
                    string lpName
                );

                [DllImport("coredll", SetLastError = true)]
                internal static extern bool CloseHandle(IntPtr hObject);

                [DllImport("coredll", SetLastError = true)]
                internal static extern int WaitForSingleObject(
                        IntPtr hHandle,     // handle to object to wait for
                        int dwMilliseconds  // time-out interval in milliseconds
                );

                [DllImport("coredll", SetLastError = true)]
                internal static extern int WaitForMultipleObjects(
                        int nCount,	                        // Number of handles in array
                        IntPtr[] lpHandles,                 // Object-handle array
                        bool fWaitAll,	                    // Wait option
                        int dwMilliseconds	                // Time-out interval, in milliseconds
                );
            }
            #endregion
        }

        #endregion

        #region Private native methods class
        /// <summary>
        /// Defines native methods in the WANGPRSLib.dll unmanaged library.
        /// </summary>
        internal class NativeMethods
        {
            // Get the module power status.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetPowerStatus(ref int pdwPowerstate);

            // Set the module power status.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSetPowerStatus(int dwPowerstate);

            // Opens a connection to the SIM card and generates an SIM handle.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSIMInitialize(ref IntPtr phSIM);

            // Closes the associated connection with the SIM card.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSIMDeInitialize(IntPtr hSIM);

            // Gets the phone locked status.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSIMGetPhoneLockedState(IntPtr hSIM, ref int pdwLockState);

            // Gets the status count of PIN/PUK Inputs from SIM card.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSIMGetPINCounter(IntPtr hSIM, ref int pdwCount);

            // Unlocks the phone when locked.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSIMUnLockPhone(IntPtr hSIM, byte[] szPassword1, byte[] szPassword2);

            // Changes the PIN locking password.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSIMChangeLockingPassword(IntPtr hSIM, int dwFacility, byte[] szOldPassword, byte[] szNewPassword);

            // Enables or disables PIN.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSIMSetLockingStatus(IntPtr hSIM, int dwFacility, byte[] szPassword, bool bEnable);

            // Queries the status of the PIN locking.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSIMGetLockingStatus(IntPtr hSIM, int dwFacility, byte[] szPassword, ref bool pbEnable);

            // Gets module information.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetModuleInfo(ref WANGPRSLibNet.wan_ModuleInfo pModuleInfo);

            // Gets the International Mobile System Equipment Identifier (IMEI).
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetIMEI(Byte[] szIMEI, ref int pdwLength);

            // Gets the International Mobile System Subscriber Identifier (IMSI).
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetIMSI(byte[] szIMSI, ref int pdwLength);

            // Gets the cell phone number via the SIM card.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetTelNum(byte[] szTelNum, ref int pdwLength);

            // Get the signal strength.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetRSSI(WanRssi pRSSI);

            // Gets the operator list.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetOperatorList(byte[] pOperatorList, int nOperator, ref int pdwNumOperator);

            // Gets the WAN operator connection mode.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetOperatorConnectionMode(ref int pnMode);

            // Sets the WAN operator connection mode.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSetOperatorConnectionMode(int nMode, ref WANGPRSLibNet.wan_OperatorInfo pOperator);

            // Gets the operator name based on the operator ID.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetCurrentOperator(ref WANGPRSLibNet.wan_OperatorInfo pOperatorInfo, ref int pGPRS_Status);

            // Gets the operator ID.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANGetCurrentOperatorID(ref WANGPRSLibNet.wan_OperatorInfo pOperatorInfo, ref int pGPRS_Status);

            // Sets the current profile for RAS connection.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSetRASSetting(byte[] szEntryName, byte[] szNumber, byte[] szServiceProvider);

            // Sets the current profile for PPP RAS connection.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSetRASSettingEx(byte[] szEntryName, byte[] szNumber, byte[] szServiceProvider, byte[] szLoginName, byte[] szPassword, int dwAuthType);

            // Establish RAS and Internet connection.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANRASConnect(ref int pdwResult, ref WANGPRSLibNet.RASDIALPARAMS rasDialParam, uint NotifierType, IntPtr notifier, ref IntPtr pRasConn);

            // Hangs up a RAS connection.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANRASDisConnect(ref int pdwResult, IntPtr hRASConn);

            // Retrieves information about a remote access connection.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANRASGetConnectStatus(IntPtr hRASConn, ref WANGPRSLibNet.RASCONNSTATUSEX connstatus);

            // Allocates resources for the SMS operations and generates an SMS handle.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSmsOpen(ref IntPtr hSMS, int dwFlag, ref IntPtr phMessageAvailableEvent);

            // Closes an SMS session.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSmsClose(IntPtr hSMS);

            // Gets the SMS center address.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSmsGetSMSC(IntPtr hSMS, ref WANGPRSLibNet.wan_SMS_ADDRESS pSMSC);

            // Sets the SMS center address.
            [DllImport("WANGPRSLib.dll")]
            internal static extern int WANSmsSetSMSC(IntPtr hSMS, ref WANGPRSLibNet.wan_SMS_ADDRESS pSMSC);

            // Read a received SMS message.
            [DllImport("WANGPRSLib.dll")]
            public static extern int WANSmsRecvMessage(IntPtr hSMS, IntPtr psmsaSMSCAddress, ref WANGPRSLibNet.wan_SMS_ADDRESS psmsaSourceAddress, ref SYSTEMTIME pstReceiveTime, byte[] pbBuffer, int dwBufferSize, IntPtr pbProviderSpecificBuffer, int dwProviderSpecificDataBuffer, ref int pdwBytesRead);

            // Send an SMS message.
            [DllImport("WANGPRSLib.dll")]
            public static extern int WANSmsSendMessage(IntPtr hSMS, IntPtr pSMSCAddress, ref WANGPRSLibNet.wan_SMS_ADDRESS pDestinationAddress, byte bValidityPeriod, byte[] pbData, int dwDataSize, byte[] pProviderSpecificData, int dwProviderSpecificDataSize, int DataEncoding, int dwOptions, ref int pMessageID);

            /// <summary>
            /// Constructor
            /// </summary>
            private NativeMethods()
            { }
        }
        #endregion
    }
}
