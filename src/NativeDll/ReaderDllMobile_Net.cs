/*
 * Declares P/Invoke bindings into ReaderDllMobile.dll for a mobile reader's barcode and RFID
 * modules, grouped by module into static classes that hold no managed logic. Every entry point
 * returns an int status and takes caller-owned Byte[] buffers paired with a length. Settings are
 * passed as ref int, so the native side can read the caller's value and write a result back into
 * the same variable. Reader.ReaderEngineAPI wraps the general calls in _ReaderEngineAPI and turns
 * their status into 1 or 0 plus a stored error code. The per-module setting calls are public and
 * have no wrapper.
 */
using System;
using System.Runtime.InteropServices;


namespace NativeDll
{
    /// <summary>
    /// Each extern binds by name to the export with the same name in ReaderDllMobile.dll. The
    /// binding is resolved at the first call, so a misspelt or renamed method fails only then, with
    /// EntryPointNotFoundException, and not when the class loads.
    /// </summary>
    public class _ReaderEngineAPI
    {
        /// <summary>
        /// The wrapper GetDllVer passes a 30-byte zeroed array. It treats only a return of 1 as
        /// success and decodes the bytes as ASCII.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDllVer(Byte[] buf, int bufSize);

        /// <summary>
        /// The wrapper InitReader counts only a return of exactly 1 as success and stores any other
        /// value as the error code.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int InitReaderForNet();

        /// <summary>
        /// The flag is declared as an int, so the caller picks the exact numeric value and the
        /// marshaler does no bool conversion.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int SetTriggerKey(int bEnable);

        /// <summary>
        /// A byte array is blittable, so it is pinned and passed as a pointer to its first byte.
        /// nBufSize tells the native side how much it may write. The wrapper reads a positive
        /// return as the number of bytes written and copies only that many.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDecodeData(Byte[] lpBuf, int nBufSize);

        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int InitReaderEx();

        /// <summary>
        /// The wrapper passes any positive return through as the reader type. Zero or below becomes
        /// a stored error code.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetReaderType();

        /// <summary>
        /// Unlike the other getters, the wrapper accepts zero as a valid status and treats only
        /// negative returns as errors.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetTriggerKeyStatus();

        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetActiveDevice();

        /// <summary>
        /// The wrapper counts only a return of 1 as success.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int SetActiveDevice(int target);

        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int ResetReaderToDefault(int target);

        /// <summary>
        /// codeType is passed by reference, so the native side can write a code type back into the
        /// caller's variable. timeout goes through unchanged.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int ReadBarcodeData(ref int codeType, Byte[] outBuf, int bufSize,
												 int timeout);

        /// <summary>
        /// path is a byte array rather than a string, so the caller controls its encoding. The
        /// wrapper builds it with ASCII and adds no NUL terminator.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Beeper(int mode, Byte[] path);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int GetDecodeType();

        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetOutputRecord(int target, Byte[] buf, int bufSize);

        /// <summary>
        /// The wrapper passes a 64-byte array and handles it the same way as GetDllVer.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDecoderVersion(int target, Byte[] buf, int bufSize);

        /// <summary>
        /// char is not blittable, so without [Out] the array would be marshaled as input only and
        /// the native results would never reach the managed array. With [Out] and U2 elements, the
        /// marshaler copies the 16-bit values back into outBuf after the call. The wrapper treats a
        /// positive return as a char count that includes the terminator.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int ConvertByteToWideChar(byte[] inBuf, int inBufLen,
                                                        [Out, MarshalAs(UnmanagedType.LPArray,
                                                        ArraySubType = UnmanagedType.U2)]
                                                        char[] outBuf, int outBufLen);
    }

    /// <summary>
    /// Settings groups for the module tagged 2D_4507, matching ID_MOD_2D_4507 in Reader. Each call
    /// takes rw first and then one ref int per option. Marshaling is positional, so the ref
    /// arguments must keep the exact order and count the native export expects, or every later
    /// value lands in the wrong option.
    /// </summary>
    public class _engine2D_4507
    {
        /// <summary>
        /// Fourteen option ints follow rw. The SE955 call with the same purpose adds
        /// upcEanSecurityLevel as a fifteenth, so the two signatures cannot be swapped.
        /// </summary>
        [DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Upc_2D_4507(int rw, ref int enableUPC_A, ref int enableUPC_E, ref int enableUPC_E1, ref int UPC_EAN_JAN_decodeSupplementals, ref int UPC_EAN_JAN_supplementalsRedundancy, ref int transmitUPC_AcheckDigit, ref int transmitUPC_EcheckDigit, ref int transmitUPC_E1checkDigit, ref int preambleUPC_A, ref int preambleUPC_E, ref int preambleUPC_E1, ref int convertUPC_EtoA, ref int convertUPC_E1ToA, ref int uccCouponExtendedCode);

		/// <summary>
		/// Seven option ints follow rw. The SE955 version appends upcEanSecurityLevel.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int EanJan_2D_4507(int rw, ref int enableEAN8_JAN8, ref int enableEAN13_JAN13, ref int enableBooklandEAN, ref int UPC_EAN_JAN_decodeSupplementals, ref int UPC_EAN_JAN_supplementalsRedundancy, ref int EAN8_JAN8_extend, ref int uccCouponExtendedCode);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Code39_2D_4507(int rw, ref int enable, ref int trioptic, ref int code39ToCode32, ref int code32Prefix, ref int checkDigitVerification, ref int transmitCheckDigit, ref int fullASCII, ref int length1, ref int length2);

		/// <summary>
		/// This version carries two ISBT concatenation options after isbt128. The SE955 version
		/// ends at isbt128.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Code128_2D_4507(int rw, ref int enable, ref int uccEan128, ref int isbt128, ref int enableIsbtConcatenation, ref int isbtConcatenationRedundancy);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Code93_2D_4507(int rw, ref int enable, ref int length1, ref int length2);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Code11_2D_4507(int rw, ref int enable, ref int numberOfCheckDigits, ref int transmitCheckDigit, ref int length1, ref int length2);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Interleaved2Of5_2D_4507(int rw, ref int enable, ref int length1, ref int length2, ref int checkDigitVerification, ref int transmitCheckDigit, ref int convertToEAN13);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Industrial2Of5_2D_4507(int rw, ref int enable, ref int length1, ref int length2);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Codabar_2D_4507(int rw, ref int enable, ref int length1, ref int length2, ref int clsiEditing, ref int notisEditing);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Msi_2D_4507(int rw, ref int enable, ref int length1, ref int length2, ref int checkDigitVerification, ref int transmitCheckDigit, ref int checkDigitAlgorithm);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int PostalCode_2D_4507(int rw, ref int usPostnet, ref int usPlanet, ref int ukPostal, ref int transmitUKcheckDigit, ref int japanPostal, ref int australianPostal, ref int dutchPostal, ref int transmitUScheckDigit);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int GS1_DataBar_2D_4507(int rw, ref int enableDataBarOmndirectional, ref int enableGS1_DataBarLimited, ref int transmitGS1_DataBarExpanded, ref int convertToUPC_EAN);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Composite_2D_4507(int rw, ref int cc_c, ref int cc_ab, ref int tlc39, ref int upcMode, ref int beepMode, ref int uccEAN128EmulationMode);

		/// <summary>
		/// Twelve flags follow rw, covering 2D symbologies and their inverse or mirror decoding.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Symbologies_2D_4507(int rw, ref int pdf417, ref int microPDF417, ref int code128Emulation, ref int dataMatrix, ref int dataMatrixInverse, ref int decodeMirrorImage, ref int maxiCode, ref int qrCode, ref int qrCodeInverse, ref int microQR, ref int azTech, ref int azTechInverse);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int SymbologySecurityLevel_2D_4507(int rw, ref int redundancy, ref int securityLevel, ref int interCharGapSize);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Matrix2Of5_2D_4507(int rw, ref int enable, ref int length1, ref int length2, ref int redundancy, ref int checkDigitVerification, ref int transmitCheckDigit);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Chinese2Of5_2D_4507(int rw, ref int enable);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int MacroPDF_2D_4507(int rw, ref int macroPDFTransmit, ref int controlHeader, ref int escapeChar);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int MiscellaneousOption_2D_4507(int rw, ref int transmitCodeIdChar, ref int sendNoReadMessage);

		/// <summary>
		/// Eighteen option ints follow rw, the longest list in this file. A missing or swapped
		/// argument here shifts every later image setting.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int ImageOptions_2D_4507(int rw, ref int enable, ref int enableWaitCursor, ref int decodingAutoexposure, ref int decodingIllumination, ref int decodeAimingPattern, ref int ledIllumination, ref int imageAutoexposure, ref int imageIllumination, ref int gain, ref int exposureTime, ref int snapshotModeTimeout, ref int snapshotAimPattern, ref int imageResolution, ref int jpgImageOptions, ref int qualityValue, ref int jpgSizeValue, ref int imageFileFormat, ref int bitsPerPixel);

		/// <summary>
		/// The SE955 counterpart has seven options, adding scan angle, two redundancy settings and
		/// aim duration to these three.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int UserPreferences_2D_4507(int rw, ref int laserOnTime, ref int timeoutBetweenSameSymbol, ref int triggerMode);
    }

    /// <summary>
    /// Settings groups for the module tagged SE955, matching ID_MOD_1D_955 in Reader. They use the
    /// same rw-then-ref-int pattern as the 2D_4507 group. Where the parameter lists differ, calls
    /// for the same symbology are not interchangeable between the two groups.
    /// </summary>
    public class _engine1D_SE955
    {
		/// <summary>
		/// Seven option ints follow rw, in the order the native export expects.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int UserPreferences_1D_SE955(int rw, ref int laserOnTime, ref int scanAngle, ref int timeoutBetweenSameSymbol, ref int redundancyLabel, ref int bidirectionalRedundancy, ref int aimDuration, ref int triggerMode);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Upc_1D_SE955(int rw, ref int enableUPC_A, ref int enableUPC_E, ref int enableUPC_E1, ref int UPC_EAN_JAN_decodeSupplementals, ref int UPC_EAN_JAN_supplementalsRedundancy, ref int transmitUPC_AcheckDigit, ref int transmitUPC_EcheckDigit, ref int transmitUPC_E1checkDigit, ref int preambleUPC_A, ref int preambleUPC_E, ref int preambleUPC_E1, ref int convertUPC_EtoA, ref int convertUPC_E1ToA, ref int uccCouponExtendedCode, ref int upcEanSecurityLevel);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int EanJan_1D_SE955(int rw, ref int enableEAN8_JAN8, ref int enableEAN13_JAN13, ref int enableBooklandEAN, ref int UPC_EAN_JAN_decodeSupplementals, ref int UPC_EAN_JAN_supplementalsRedundancy, ref int EAN8_JAN8_extend, ref int uccCouponExtendedCode, ref int upcEanSecurityLevel);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Code39_1D_SE955(int rw, ref int enable, ref int trioptic, ref int code39ToCode32, ref int code32Prefix, ref int checkDigitVerification, ref int transmitCheckDigit, ref int fullASCII, ref int length1, ref int length2);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Code93_1D_SE955(int rw, ref int enable, ref int length1, ref int length2);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Interleaved2Of5_1D_SE955(int rw, ref int enable, ref int length1, ref int length2, ref int checkDigitVerification, ref int transmitCheckDigit, ref int convertToEAN13);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Industrial2Of5_1D_SE955(int rw, ref int enable, ref int length1, ref int length2);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Codabar_1D_SE955(int rw, ref int enable, ref int length1, ref int length2, ref int clsiEditing, ref int notisEditing);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Msi_1D_SE955(int rw, ref int enable, ref int length1, ref int length2, ref int checkDigitVerification, ref int transmitCheckDigit, ref int checkDigitAlgorithm);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int GS1_DataBar_1D_SE955(int rw, ref int enableDataBarOmndirectional, ref int enableGS1_DataBarLimited, ref int transmitGS1_DataBarExpanded, ref int convertToUPC_EAN);

		/// <summary>
		/// Only three options follow rw here, against five in the 2D_4507 version.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Code128_1D_SE955(int rw, ref int enable, ref int uccEan128, ref int isbt128);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int MiscellaneousOption_1D_SE955(int rw, ref int transmitCodeIdChar, ref int sendNoReadMessage);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Chinese2Of5_1D_SE955(int rw, ref int enable);

		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int Code11_1D_SE955(int rw, ref int enable, ref int numberOfCheckDigits, ref int transmitCheckDigit, ref int length1, ref int length2);
    }

	/// <summary>
	/// Settings that belong to no single barcode engine: notification, data output and RFID.
	/// </summary>
	public class _other
	{
		/// <summary>
		/// All four values are ref ints, so a single call can either supply them or receive them,
		/// depending on rw.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int NotificationSettings(int rw, ref int goodReadBeep, ref int enableVibrator, ref int vibrationTime, ref int ledDuration);

		/// <summary>
		/// The prefix and suffix bytes are each followed by their own length. The native side sees
		/// only the pointer and that count, so each length must not exceed its array.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int DataOutputSettings(int rw, ref int enableKeyboardEmulation, ref int autoEnterWay, ref int autoEnterChar, ref int showCodeType, ref int showCodeLen, Byte[] prefixCode, int prefixCodeLen, Byte[] suffixCode, int suffixCodeLen);
		
		/// <summary>
		/// The login key is passed as raw bytes together with loginKeyLength. loginKeyType and the
		/// user-data range values are ref ints alongside the other options.
		/// </summary>
		[DllImport(@"ReaderDllMobile.dll", CharSet = CharSet.Auto)]
		public static extern int RfidSettings(int rw, ref int wantToReadUid, ref int wantToReadUserData, ref int userDataStartByte, ref int readUserdataLen, ref int useDelim, ref int timeout, Byte[] mifareLoginKey, int loginKeyLength, ref int loginKeyType);
	}
}
