/*
 * Exposes a native NFC reader library, NFCLib.dll, to managed code through three nested classes.
 * Def holds constants for baud types, notification modes, polling modes and result codes. Api is
 * the public entry point. dllApi holds the P/Invoke declarations and, being nested with no access
 * modifier, is private to NFCLibNet. Each Api method forwards its arguments unchanged to the
 * matching dllApi function and returns the native int result, or Def.FUNCTION_UNSUPPORT if any
 * exception is raised on the way. No state is kept on the managed side, and ordering between calls
 * is left to the native library.
 */
using System;
using System.Runtime.InteropServices;

namespace Obbetia
{
	public class NFCLibNet
	{
		//******************************************
		// 定義系
		//******************************************
		public class Def
		{
			//////////////////////////////////////////////
			// ***** device.h
			//------------ 通信方式 ------------
			public const int NFC_BAUD_TYPEA		= 1;
			/// <summary>
			/// Together with NFC_BAUD_TYPEA above, the baud constants are distinct powers of two
			/// (1, 2, 4, 8, 16), so an OR of them maps back to one set of types; NFC_BAUD_TYPEA |
			/// NFC_BAUD_FELICA1 gives 5, which splits again by masking.
			/// </summary>
			public const int NFC_BAUD_TYPEB		= 2;
			public const int NFC_BAUD_FELICA1	= 4;
			public const int NFC_BAUD_FELICA2	= 8;
			public const int NFC_BAUD_HFTAGE	= 16;

			//------------ 終了通知モード ------------
			public const int NFC_DISABLE		= 0x00;
			/// <summary>
			/// NFC_MESSAGE and NFC_EVENT occupy separate bits (1 and 2), while NFC_DISABLE is zero;
			/// these are the values to pass through Api.NFCSetEventNotification and to compare
			/// against what NFCGetEventNotification writes back.
			/// </summary>
			public const int NFC_MESSAGE		= 0x01;
			public const int NFC_EVENT			= 0x02;

			//------------ その他 ------------
			public const string NFC_NAME_EVENT			= "NFCEventAutoRadioOff";

			//////////////////////////////////////////////
			// ***** function.h
			//------------ メッセージ ------------
			public const int WM_NFC_AUTORADIOOFF		= 0x0980;

			//------------ フラグ ------------
			public const int NFC_PL_SAVE				= 0x00000001;

			//------------ 通信処理モード ------------
			public const int NFC_PLMODE_NORMAL			= 0x00;
			/// <summary>
			/// Polling modes are consecutive values 0 to 3, not bit flags: NFC_PLMODE_MULTISTEP |
			/// NFC_PLMODE_PACKAGE gives 3, which is the same value as NFC_PLMODE_MULTISTEP2.
			/// </summary>
			public const int NFC_PLMODE_MULTISTEP		= 0x01;
			public const int NFC_PLMODE_PACKAGE			= 0x02;
			public const int NFC_PLMODE_MULTISTEP2		= 0x03;

			//////////////////////////////////////////////
			// ***** error.h
			//------------ 戻り値 ------------
			public const int FUNCTION_UNSUPPORT = -6;			// 未サポート時
			/// <summary>
			/// NFC_OK is zero and every error constant here is negative, so ret &lt; 0 separates
			/// failures from success.
			/// </summary>
			public const int NFC_OK				= 0x00000000;
			/// <summary>
			/// Error codes count upward by one from NFC_PON = -0xF900 (-63744): NFC_POF is -0xF8FF
			/// (-63743) and NFC_PRM is -63742, with gaps where values are skipped, such as between
			/// -0xF8FD and -0xF8FA.
			/// </summary>
			public const int NFC_PON			= -0x0000F900;
			public const int NFC_POF			= -0x0000F8FF;
			public const int NFC_PRM			= -0x0000F8FE;
			public const int NFC_NOT_DEVICE		= -0x0000F8FD;
			public const int NFC_ERROR_FILE		= -0x0000F8FA;
			public const int NFC_ERROR_MEMORY	= -0x0000F8F9;
			public const int NFC_ERROR_UNSUPPORTED = -0x0000F8F0;
			public const int NFC_ERROR_INVALID_ACCESS = -0x0000F8EF;
			/// <summary>
			/// Fourteen values between NFC_ERROR_INVALID_ACCESS (-0xF8EF) and NFC_ERROR_TIMEOUT
			/// (-0xF8E0) have no name here; a result in that span can only be reported as a raw
			/// number.
			/// </summary>
			public const int NFC_ERROR_TIMEOUT	= -0x0000F8E0;
			public const int NFC_ERROR_CALLBACK	= -0x0000F8DF;
			public const int NFC_ERROR_MODULE	= -0x0000F8DE;
			public const int NFC_ERROR_STOP		= -0x0000F8DD;
			public const int NFC_ERROR_SUSPEND	= -0x0000F8DC;
			public const int NFC_NOT_ACTIVATION	= -0x0000F8DB;
			public const int NFC_ERROR_AUTOOFF	= -0x0000F8DA;
			/// <summary>
			/// After NFC_ERROR_AUTOOFF (-0xF8DA) three values are skipped before
			/// NFC_ERROR_DUPLICATION; the rest run consecutively through NFC_ERROR_COUNT at -0xF8D3
			/// (-63699).
			/// </summary>
			public const int NFC_ERROR_DUPLICATION = -0x0000F8D6;
			public const int NFC_ERROR_RESPONSE	= -0x0000F8D5;
			public const int NFC_ERROR_NOCARD	= -0x0000F8D4;
			public const int NFC_ERROR_COUNT	= -0x0000F8D3;
		}

		//*******************************************
		// api
		//*******************************************
		public class Api
		{
			public static int NFCOpen( IntPtr hWnd )
			{
				// ret is overwritten on both the success and the catch path, so its initial 0,
				// equal to NFC_OK, is never returned on its own; every wrapper below follows this
				// same pattern.
				int	ret = 0;
				try{
					ret = dllApi.NFCOpen( hWnd );
				}catch{
					// The bare catch takes every exception, including DllNotFoundException when
					// NFCLib.dll cannot be loaded and EntryPointNotFoundException when an export
					// is missing; P/Invoke binds lazily, so a missing library shows up as -6 on
					// the first call rather than at startup.
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCClose()
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCClose();
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCPollingCard( int dwBaudRate,int dwTimeout,IntPtr fpCallBack,
											  ref int pTargetSize,int dwReserved )
			{
				int	ret = 0;
				try{
					// pTargetSize is passed by reference, so the native side gets a pointer and
					// what it writes is visible to the caller. If fpCallBack comes from
					// Marshal.GetFunctionPointerForDelegate, the delegate must stay referenced
					// while native code may call it, or the garbage collector can reclaim it. The
					// last argument lands in the extern's dwParam, since matching is by position.
					ret = dllApi.NFCPollingCard( dwBaudRate,dwTimeout,fpCallBack,
												 ref pTargetSize,dwReserved );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCStopPolling()
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCStopPolling();
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCGetCardResponse( byte[] pTargetData,ref int pActualSize,
												  int dwReserved )
			{
				int	ret = 0;
				try{
					// A byte[] is pinned and passed as a pointer to its first element, so native
					// writes land in the caller's array; no length for it is passed, so the caller
					// must size it.
					ret = dllApi.NFCGetCardResponse( pTargetData,ref pActualSize,dwReserved );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCRadioOff()
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCRadioOff();
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCExchangeData( byte[] pSendData,int dwSendSize,
											   byte[] pReceiveData,ref int pActualSize,
											   int dwReserved )
			{
				int	ret = 0;
				try{
					// dwSendSize is forwarded as given and is not checked against pSendData.Length
					// here; the final argument arrives in the extern as dwTargetNo.
					ret = dllApi.NFCExchangeData( pSendData,dwSendSize,
												  pReceiveData,ref pActualSize,dwReserved );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCSetEventNotification( int dwMode )
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCSetEventNotification( dwMode );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCGetEventNotification( ref int pMode )
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCGetEventNotification( ref pMode );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCSetAutoRadioOff( int dwTimeout )
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCSetAutoRadioOff( dwTimeout );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCGetAutoRadioOff( ref int pTimeout )
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCGetAutoRadioOff( ref pTimeout );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCSetPollingMode( int dwMode,int dwNum,int dwReserved )
			{
				int	ret = 0;
				try{
					// No range check is made on dwMode, so a value outside 0 to 3 reaches the
					// native library unchanged.
					ret = dllApi.NFCSetPollingMode( dwMode,dwNum,dwReserved );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCGetPollingMode( ref int pMode,ref int pNum,ref int pReserved )
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCGetPollingMode( ref pMode,ref pNum,ref pReserved );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCGetCardResponseEx( byte[] pTargetData,ref int pActualSize,
													ref int pDiscoveredNum,ref int pReserved )
			{
				int	ret = 0;
				try{
					// Same buffer rule as NFCGetCardResponse; if the call throws before reaching
					// native code, the three ref ints keep whatever the caller passed in.
					ret = dllApi.NFCGetCardResponseEx( pTargetData,ref pActualSize,
													   ref pDiscoveredNum,ref pReserved );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCSetHFTagAFI( byte byAFI )
			{
				int	ret = 0;
				try{
					// The AFI travels as one byte by value; NFCGetHFTagAFI below reads it back
					// through a ref byte, marshaled as a pointer to one byte.
					ret = dllApi.NFCSetHFTagAFI( byAFI );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCGetHFTagAFI( ref byte pAFI )
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCGetHFTagAFI( ref pAFI );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCSetFelicaSystemCode( int dwSystemCode )
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCSetFelicaSystemCode( dwSystemCode );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCGetFelicaSystemCode( ref int pSystemCode )
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCGetFelicaSystemCode( ref pSystemCode );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCSetAdjustment( int dwPower,int dwModulation,
												int dwReserved )
			{
				int	ret = 0;
				try{
					// dwPower and dwModulation are forwarded without a range check;
					// NFCGetAdjustment is the only shown way to read back what the library holds.
					ret = dllApi.NFCSetAdjustment( dwPower,dwModulation,dwReserved );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}

			//------------------------------------------
			public static int NFCGetAdjustment( ref int pPower,ref int pModulation,
												ref int pReserved )
			{
				int	ret = 0;
				try{
					ret = dllApi.NFCGetAdjustment( ref pPower,ref pModulation,ref pReserved );
				}catch{
					ret = Def.FUNCTION_UNSUPPORT;
				}
				return ret;
			}
		}

		//*******************************************
		// DLL API
		//*******************************************
		class dllApi
		{
			/// <summary>
			/// Each import gives an EntryPoint equal to the method name and sets no
			/// CallingConvention, so the platform default applies; a signature changed here must
			/// match both the Api wrapper and the native export.
			/// </summary>
			[DllImport("NFCLib.dll", EntryPoint="NFCOpen")]
			public static extern int NFCOpen(IntPtr hWnd );

			[DllImport("NFCLib.dll", EntryPoint="NFCClose")]
			public static extern int NFCClose();

			[DllImport("NFCLib.dll", EntryPoint="NFCPollingCard")]
			public static extern int NFCPollingCard(int dwBaudRate,int dwTimeout,IntPtr fpCallBack,
													ref int pTargetSize,int dwParam);

			[DllImport("NFCLib.dll", EntryPoint="NFCStopPolling")]
			public static extern int NFCStopPolling();

			[DllImport("NFCLib.dll", EntryPoint="NFCGetCardResponse")]
			public static extern int NFCGetCardResponse(byte[] pTargetData,ref int pActualSize,
														int dwReserved);

			[DllImport("NFCLib.dll", EntryPoint="NFCRadioOff")]
			public static extern int NFCRadioOff();

			[DllImport("NFCLib.dll", EntryPoint="NFCExchangeData")]
			public static extern int NFCExchangeData(byte[] pSendData,int dwSendSize,
													 byte[] pReceiveData,ref int pActualSize,
													 int dwTargetNo);

			[DllImport("NFCLib.dll", EntryPoint="NFCSetEventNotification")]
			public static extern int NFCSetEventNotification( int dwMode );

			[DllImport("NFCLib.dll", EntryPoint="NFCGetEventNotification")]
			public static extern int NFCGetEventNotification( ref int pMode );

			[DllImport("NFCLib.dll", EntryPoint="NFCSetAutoRadioOff")]
			public static extern int NFCSetAutoRadioOff( int dwTimeout );

			[DllImport("NFCLib.dll", EntryPoint="NFCGetAutoRadioOff")]
			public static extern int NFCGetAutoRadioOff( ref int pTimeout );

			[DllImport("NFCLib.dll", EntryPoint="NFCSetPollingMode")]
			public static extern int NFCSetPollingMode( int dwMode,int dwNum,int dwReserved );

			[DllImport("NFCLib.dll", EntryPoint="NFCGetPollingMode")]
			public static extern int NFCGetPollingMode( ref int pMode,ref int pNum,ref int pReserved );

			[DllImport("NFCLib.dll", EntryPoint="NFCGetCardResponseEx")]
			public static extern int NFCGetCardResponseEx( byte[] pTargetData,ref int pActualSize,
														   ref int pDiscoveredNum,
														   ref int pReserved );

			[DllImport("NFCLib.dll", EntryPoint="NFCSetHFTagAFI")]
			public static extern int NFCSetHFTagAFI( byte byAFI );

			[DllImport("NFCLib.dll", EntryPoint="NFCGetHFTagAFI")]
			public static extern int NFCGetHFTagAFI( ref byte pAFI );

			[DllImport("NFCLib.dll", EntryPoint="NFCSetFelicaSystemCode")]
			public static extern int NFCSetFelicaSystemCode( int dwSystemCode );

			[DllImport("NFCLib.dll", EntryPoint="NFCGetFelicaSystemCode")]
			public static extern int NFCGetFelicaSystemCode( ref int pSystemCode );

			[DllImport("NFCLib.dll", EntryPoint="NFCSetAdjustment")]
			public static extern int NFCSetAdjustment( int dwPower,int dwModulation,int dwReserved );

			[DllImport("NFCLib.dll", EntryPoint="NFCGetAdjustment")]
			public static extern int NFCGetAdjustment( ref int pPower,ref int pModulation,
													   ref int pReserved );
		}

	}
}
