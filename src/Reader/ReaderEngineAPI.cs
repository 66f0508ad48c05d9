/*
 * Wraps the general native reader calls in a managed API with one result scheme. Each wrapper that
 * calls native code clears the error state, calls the function and returns 1, or a positive value,
 * on success. On failure it returns 0 and saves the native status for GetErrorCode, and any ref
 * string output is left unchanged. Version text is decoded as ASCII and cut at the first NUL.
 * Decoded data is copied into a NUL-terminated array and turned into a string by the native
 * ConvertByteToWideChar.
 */
using System;
using System.Text;
using Native = NativeDll;

namespace Reader
{
    public class ReaderEngineAPI
    {
        /// <summary>
        /// errCode is shared by all threads, so GetErrorCode reports whatever wrapper last set it
        /// on any thread. Every wrapper resets it to 0 first.
        /// </summary>
        static int errCode = (int)0;
        /// <summary>
        /// Each thread has its own copy of result. Every wrapper sets it before reading it, so the
        /// once-only static initializer does not matter.
        /// </summary>
        [ThreadStatic]
        static int result = (int)0;

        // macros
        public const int ID_MOD_1D        	= 0x0001;  ///< Symbol 1D module (SE-955)
        public const int ID_MOD_1D_ELR    	= 0x0002;  ///< Symbol 1D ELR module (For future reader)
        public const int ID_MOD_2D        	= 0x0004;  ///< Symbol 2D module (SE-4307 or SE-4313)
        public const int ID_MOD_TI_RFID   	= 0x0010;  ///< Texas Instruments RFID module
        public const int ID_MOD_RFID      	= 0x0020;  ///< PN531 RFID module
        public const int ID_MOD_2D_4507		= 0x0040;  ///< Symbol 2D module(SE-4507)
        public const int ID_MOD_1D_955      = 0x0080;  ///< Symbol 1D module (SE-955)
        public const int ID_MOD_MP_RFID		= 0x0100;  ///< Mifare&NFC reader (built-in PN544)

        /// <summary>
        /// The value is 0x01 | 0x02 | 0x04, the three ID_MOD_ barcode bits above. DC_READER_RFID
        /// below equals ID_MOD_RFID.
        /// </summary>
        public const int DC_READER_BC     	= 0x07;	///< Barcode module (1D + 2D + EL2D)
        public const int DC_READER_RFID   	= 0x20;	///< RFID module (TI + Infineon)
        /// <summary>
        /// Sets the low eight bits, 0x01 through 0x80, which do not include ID_MOD_MP_RFID (0x100).
        /// </summary>
        public const int ALL_DEVICE		  	= 0xff;	///< All devices

        public const int CMD_MAXLEN       	= 1024;
        public const int DATA_MAXLEN      	= 1024 * 4;

        /// <summary>
        /// These are separate bits, so READ_UID | READ_DATA = 0x03 asks for both.
        /// </summary>
        public const int READ_UID			= 0x01;
        public const int READ_DATA			= 0x02;

        public const int READ_PARAM       	= 0x0072;
        public const int WRITE_PARAM      	= 0x0077;
		
		/// <summary>
		/// Returns 0 after a successful call, or the native status saved by the most recent failing
		/// wrapper.
		/// </summary>
		public static int GetErrorCode()
		{
			return errCode;
		}
		
		/// <summary>
		/// Cuts the string at its first NUL char, so "AB\0\0" becomes "AB". A string without a NUL,
		/// or an empty one, is left as it is.
		/// </summary>
		private static void getsubstring(ref string gstr)
		{
			int i = 0;
			while (i < gstr.Length)
			{
				if (gstr.Substring(i, 1) == "\x00")
				{
					gstr = gstr.Substring(0, i);
					break;
				}
				i = i + 1;
			}
		}
        
        /// <summary>
        /// Returns a fixed string and always 1 without calling native code, so it succeeds even if
        /// the native library cannot be loaded.
        /// </summary>
        public static int GetNETDLLVersion(ref string dNetVer)
		{
			dNetVer = "1.0.0.4";
			return (int)1;
		}
		
		public static int GetDllVer(ref string version)
		{
			errCode = (int)0;
			result = (int)0;
			// The 30 bytes start zeroed. A shorter string therefore still ends at a NUL that
			// getsubstring removes, while a buffer with no zero byte is kept whole.
			Byte[] buf = new Byte[30];
			
			result = Native._ReaderEngineAPI.GetDllVer(buf, buf.Length);
			
			if (result == 0x01)
			{
				version = System.Text.Encoding.ASCII.GetString(buf, 0, buf.Length);
				getsubstring(ref version);
				return (int)1;
			}
			else
			{
				errCode = result;
				return (int)0;
			}
		}
		
        public static int InitReader()
		{
			errCode = (int)0;
			result = (int)0;
			result = Native._ReaderEngineAPI.InitReaderForNet();
			// Only exactly 1 counts as success. Any other value, including 0, is saved as the
			// error code.
			if (result == (int)0x0001)	return (int)1;
			else
			{
				errCode = result;
				return (int)0;
			}
		}
		
		public static int GetDecodeData(ref string buf, int bufSize)
		{
			errCode = (int)0;
			result = (int)0;
			int i = (int)0;
			// bufSize sizes the managed array and is also the limit passed to the native side.
			Byte[] byteBuf = new Byte[bufSize];
			result = Native._ReaderEngineAPI.GetDecodeData(byteBuf, bufSize);
			
			if (result > (int)0)
			{
				// One byte longer than the data, and the last byte stays 0, so the conversion
				// input is NUL-terminated. For example, result = 5 gives a 6-byte array with index 5
				// equal to 0.
				Byte[] tempBuf = new Byte[result + 1];
				for (i = (int)0; i < result; i++)
				{
					tempBuf[i] = byteBuf[i];
				}
				// The return value and errCode now come from the conversion, which resets the
				// state set above.
				return ConvertByteToWideChar(tempBuf, ref buf);
			}
			else
			{
				errCode = result;
				return (int)0x00;
			}
		}
		
		public static int GetReaderType()
		{
			errCode = (int)0;
			result = (int)0;
			
			result = Native._ReaderEngineAPI.GetReaderType();
			// Zero or below returns 0, so 0 from this call always means failure.
			if (result > (int)0) return result;
			else
			{
				errCode = result;
				return (int)0;
			}
		}
		
		public static int GetTriggerKeyStatus()
		{
			errCode = (int)0;
			result = (int)0;
			
			result = Native._ReaderEngineAPI.GetTriggerKeyStatus();
			// A non-negative value is the key's status itself (0 off, 1 on).
			if (result >= (int)0) return result;
			else
			{
				// A negative result also returns 0, the same as an off key, so only GetErrorCode
				// tells the two apart.
				errCode = result;
				return (int)0x00;
			}
		}
		
        public static int GetActiveDevice()
		{
			errCode = (int)0;
			result = (int)0;
			
			result = Native._ReaderEngineAPI.GetActiveDevice();
			if (result > (int)0) return result;
			else
			{
				errCode = result;
				return (int)0;
			}
		}
		
		public static int SetActiveDevice(int actDC)
		{
			errCode = (int)0;
			result = (int)0;
			
			result = Native._ReaderEngineAPI.SetActiveDevice(actDC);
			if (result == (int)0x0001) return (int)0x01;
			else
			{
				errCode = result;
				return (int)0x00;
			}
		}
		
		public static int ResetReaderToDefault(int readerType)
		{
			errCode = (int)0;
			result = (int)0;
			
			result = Native._ReaderEngineAPI.ResetReaderToDefault(readerType);
			if (result == (int)0x0001) return (int)0x01;
			else
			{
				errCode = result;
				return (int)0x00;
			}
		}
		
        public static int ReadBarcodeData(ref int codeType, ref string outBuf, int bufSize, 
                                            int timeout)
        {
			errCode = (int)0;
			result = (int)0;
			int i = (int)0;
			Byte[] byteBuf = new Byte[bufSize];
			// The caller's codeType variable receives whatever the native side writes to it.
			result = Native._ReaderEngineAPI.ReadBarcodeData(ref codeType, byteBuf, bufSize, timeout); 
			
            if (result > (int)0)
			{
				// Same NUL-terminated copy as in GetDecodeData: result bytes plus a trailing 0.
				Byte[] tempBuf = new Byte[result + 1];
				for (i = (int)0; i < result; i++)
				{
					tempBuf[i] = byteBuf[i];
				}
				return ConvertByteToWideChar(tempBuf, ref outBuf);
			}
			else
			{
				errCode = result;
				return (int)0x00;
			}
        }

        public static int Beeper(int mode, string path)
		{
			errCode = (int)0;
			result = (int)0;
			
			// Characters outside ASCII become '?' and no terminating NUL is added. A null path
			// throws ArgumentNullException before the native call, after errCode has already been
			// reset.
			result = Native._ReaderEngineAPI.Beeper(mode, System.Text.Encoding.ASCII.GetBytes(path));

			if (result == (int)0x0001)
			{
				return (int)0x01;
			}
			else
			{
				errCode = result;
				return (int)0x00;
			}
		}
		
		public static int GetDecodeType()
		{
			errCode = (int)0;
			result = (int)0;
			
			result = Native._ReaderEngineAPI.GetDecodeType();
			if (result > (int)0) return result;
			else
			{
				errCode = result;
				return (int)0;
			}
		}
		
		public static int GetOutputRecord(int target, ref string buf, int bufSize)
		{
			errCode = (int)0;
			result = (int)0;
			int i = (int)0;
			Byte[] byteBuf = new Byte[bufSize];
			result = Native._ReaderEngineAPI.GetOutputRecord(target, byteBuf, bufSize);

			if (result > (int)0)
			{
				Byte[] tempBuf = new Byte[result + 1];
				for (i = (int)0; i < result; i++)
				{
					tempBuf[i] = byteBuf[i];
				}
				return ConvertByteToWideChar(tempBuf, ref buf);
			}
			else
			{
				errCode = result;
				return (int)0x00;
			}
		}
		
		public static int GetDecoderVersion(int target, ref string buf)
		{
			errCode = (int)0;
			result = (int)0;
			// Uses the same zeroed-buffer, cut-at-NUL scheme as GetDllVer, with 64 bytes.
			Byte[] bufBytes = new Byte[64];
			result = Native._ReaderEngineAPI.GetDecoderVersion(target, bufBytes, bufBytes.Length);
			
			if (result == 0x01)
			{
				buf = System.Text.Encoding.ASCII.GetString(bufBytes, 0, bufBytes.Length); 
				getsubstring(ref buf);
				return (int)0x01;
			}
			else
			{
				errCode = result;
				return (int)0x00;
			}
		}

        /// <summary>
        /// Called only with a positive byte count plus a trailing zero. It resets errCode and
        /// result, replacing the caller's status with its own. A native result of 1 gives an empty
        /// string.
        /// </summary>
        private static int ConvertByteToWideChar(byte[] input, ref string output)
        {
            errCode = (int)0;
            result = (int)0;
            // Provides one char slot per input byte, the terminator included.
            char[] outBuf = new char[input.Length];

            result = Native._ReaderEngineAPI.ConvertByteToWideChar(input, input.Length, outBuf, outBuf.Length);
            if (result > (int)0)
            {
                // The count is taken to include the terminator, so it is subtracted. For example,
                // result = 6 yields 5 chars.
                output = new string(outBuf, 0, result - 1);
                return (int)0x01;
            }
            else
            {
                errCode = result;
                return (int)0x00;
            }
        }
    }
}
