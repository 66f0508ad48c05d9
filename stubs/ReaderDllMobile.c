/*
 * Stand-in for ReaderDllMobile.dll, the native library of the handheld's barcode and RFID reader,
 * which belongs to the device and is not here. It exports the entry points that
 * src/NativeDll/ReaderDllMobile_Net.cs declares and keeps the reader's state in memory. Its scans
 * come from scans.txt in the current folder, one "<code type> <data>" a line, loaded at init.
 * The build compiles it into the output folder as libReaderDllMobile.dll.so.
 */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ID_MOD_2D_4507  0x0040
#define ID_MOD_1D_955   0x0080
#define ID_MOD_MP_RFID  0x0100
#define MODULES         (ID_MOD_2D_4507 | ID_MOD_1D_955 | ID_MOD_MP_RFID)
#define READ_PARAM      0x72
#define WRITE_PARAM     0x77
#define BYTES_MAX       1024

/* Error codes, one a kind of failure. */
#define ERR_NO_MODULE   -1  /* the target names none of the device's modules */
#define ERR_TIMEOUT     -2  /* no scan is left to read */
#define ERR_BUF_SMALL   -3  /* the caller's buffer is too small */
#define ERR_NO_SCAN     -4  /* no scan has been taken yet */
#define ERR_FILE        -5  /* the sound file does not open */
#define ERR_RW          -6  /* rw is neither READ_PARAM nor WRITE_PARAM */

static char *scans;             /* scans.txt as loaded at init */
static size_t scansLen, next;   /* its length, and where the next scan's line starts */
static const char *lastData;    /* the last scan taken, NULL before any */
static int lastLen, lastType;
static int active = ID_MOD_2D_4507, trigger = 1;

/* The kept values of each settings call, 0 until written. */
static int kept2D[21][18], kept1D[14][18], keptOther[3][18];
static unsigned char keptBytes[3][BYTES_MAX];   /* prefix, suffix, Mifare login key */
static int keptBytesLen[3];

int GetDllVer(unsigned char *buf, int bufSize)
{
    snprintf((char *)buf, bufSize, "stand-in 1.0");
    return 1;
}

int InitReaderForNet(void)
{
    FILE *f = fopen("scans.txt", "rb");

    free(scans);
    scans = NULL;
    scansLen = next = 0;
    lastData = NULL;
    if (f) {
        fseek(f, 0, SEEK_END);
        scansLen = ftell(f);
        rewind(f);
        scans = malloc(scansLen + 1);
        scansLen = fread(scans, 1, scansLen, f);
        fclose(f);
    }
    active = ID_MOD_2D_4507;
    trigger = 1;
    return 1;
}

int InitReaderEx(void)
{
    return InitReaderForNet();
}

int SetTriggerKey(int bEnable)
{
    trigger = bEnable != 0;
    return 1;
}

/* Finds the next line "<code type> <data>" from next; returns 0 when none is left. */
static int peekScan(int *type, const char **data, int *len, size_t *end)
{
    size_t p = next, e, d;
    int t;

    for (; p < scansLen; p = e + 1) {
        for (e = p; e < scansLen && scans[e] != '\n'; e++)
            ;
        for (t = 0, d = p; d < e && scans[d] >= '0' && scans[d] <= '9'; d++)
            t = t * 10 + scans[d] - '0';
        if (d == p || t <= 0 || d == e || scans[d] != ' ')
            continue;
        *end = e + 1;
        if (scans[e - 1] == '\r')
            e--;
        if (e > d + 1) {
            *type = t;
            *data = scans + d + 1;
            *len = (int)(e - d - 1);
            return 1;
        }
    }
    return 0;
}

static int takeScan(int *codeType, unsigned char *buf, int bufSize)
{
    const char *data;
    int type, len;
    size_t end;

    if (!peekScan(&type, &data, &len, &end))
        return ERR_TIMEOUT;
    if (len > bufSize)
        return ERR_BUF_SMALL;
    memcpy(buf, data, len);
    next = end;
    lastData = data;
    lastLen = len;
    lastType = type;
    if (codeType)
        *codeType = type;
    return len;
}

int GetDecodeData(unsigned char *lpBuf, int nBufSize)
{
    return takeScan(NULL, lpBuf, nBufSize);
}

int GetReaderType(void)
{
    return MODULES;
}

int GetTriggerKeyStatus(void)
{
    return trigger;
}

int GetActiveDevice(void)
{
    return active;
}

int SetActiveDevice(int target)
{
    if (!(target & MODULES))
        return ERR_NO_MODULE;
    active = target & MODULES;
    return 1;
}

int ResetReaderToDefault(int target)
{
    if (!(target & MODULES))
        return ERR_NO_MODULE;
    if (target & ID_MOD_2D_4507)
        memset(kept2D, 0, sizeof kept2D);
    if (target & ID_MOD_1D_955)
        memset(kept1D, 0, sizeof kept1D);
    return 1;
}

int ReadBarcodeData(int *codeType, unsigned char *outBuf, int bufSize, int timeout)
{
    return takeScan(codeType, outBuf, bufSize);
}

int Beeper(int mode, const char *path)
{
    FILE *f;

    if (path && path[0]) {
        if (!(f = fopen(path, "rb")))
            return ERR_FILE;
        fclose(f);
    }
    fprintf(stderr, "beep: mode %d, path \"%s\"\n", mode, path ? path : "");
    return 1;
}

int GetDecodeType(void)
{
    return lastData ? lastType : ERR_NO_SCAN;
}

int GetOutputRecord(int target, unsigned char *buf, int bufSize)
{
    if (!(target & MODULES))
        return ERR_NO_MODULE;
    if (!lastData)
        return ERR_NO_SCAN;
    if (lastLen > bufSize)
        return ERR_BUF_SMALL;
    memcpy(buf, lastData, lastLen);
    return lastLen;
}

int GetDecoderVersion(int target, unsigned char *buf, int bufSize)
{
    const char *module = target & ID_MOD_2D_4507 ? "SE-4507"
                       : target & ID_MOD_1D_955 ? "SE-955"
                       : target & ID_MOD_MP_RFID ? "PN544" : NULL;

    if (!module)
        return ERR_NO_MODULE;
    snprintf((char *)buf, bufSize, "%s decoder stand-in 1.0", module);
    return 1;
}

int ConvertByteToWideChar(const unsigned char *inBuf, int inBufLen, unsigned short *outBuf,
                          int outBufLen)
{
    int i;

    if (outBufLen < inBufLen)
        return ERR_BUF_SMALL;
    for (i = 0; i < inBufLen; i++)
        outBuf[i] = inBuf[i];
    return inBufLen;
}

/* Keeps (WRITE_PARAM) or gives back (READ_PARAM) the n values that a settings call passes by ref. */
static int param(int *values, int rw, int n, ...)
{
    va_list ap;
    int i, *v;

    if (rw != READ_PARAM && rw != WRITE_PARAM)
        return ERR_RW;
    va_start(ap, n);
    for (i = 0; i < n; i++) {
        v = va_arg(ap, int *);
        if (rw == WRITE_PARAM)
            values[i] = *v;
        else
            *v = values[i];
    }
    va_end(ap);
    return 1;
}

/* Keeps or gives back kept byte array k; a read fills len bytes, zeros after the kept ones. */
static void bytes(int k, int rw, unsigned char *buf, int len)
{
    int i;

    if (rw == WRITE_PARAM) {
        keptBytesLen[k] = len < 0 ? 0 : len > BYTES_MAX ? BYTES_MAX : len;
        memcpy(keptBytes[k], buf, keptBytesLen[k]);
    } else {
        for (i = 0; i < len; i++)
            buf[i] = i < keptBytesLen[k] ? keptBytes[k][i] : 0;
    }
}

int Upc_2D_4507(int rw, int *enableUPC_A, int *enableUPC_E, int *enableUPC_E1,
                int *UPC_EAN_JAN_decodeSupplementals, int *UPC_EAN_JAN_supplementalsRedundancy,
                int *transmitUPC_AcheckDigit, int *transmitUPC_EcheckDigit,
                int *transmitUPC_E1checkDigit, int *preambleUPC_A, int *preambleUPC_E,
                int *preambleUPC_E1, int *convertUPC_EtoA, int *convertUPC_E1ToA,
                int *uccCouponExtendedCode)
{
    return param(kept2D[0], rw, 14, enableUPC_A, enableUPC_E, enableUPC_E1,
                 UPC_EAN_JAN_decodeSupplementals, UPC_EAN_JAN_supplementalsRedundancy,
                 transmitUPC_AcheckDigit, transmitUPC_EcheckDigit, transmitUPC_E1checkDigit,
                 preambleUPC_A, preambleUPC_E, preambleUPC_E1, convertUPC_EtoA, convertUPC_E1ToA,
                 uccCouponExtendedCode);
}

int EanJan_2D_4507(int rw, int *enableEAN8_JAN8, int *enableEAN13_JAN13, int *enableBooklandEAN,
                   int *UPC_EAN_JAN_decodeSupplementals, int *UPC_EAN_JAN_supplementalsRedundancy,
                   int *EAN8_JAN8_extend, int *uccCouponExtendedCode)
{
    return param(kept2D[1], rw, 7, enableEAN8_JAN8, enableEAN13_JAN13, enableBooklandEAN,
                 UPC_EAN_JAN_decodeSupplementals, UPC_EAN_JAN_supplementalsRedundancy,
                 EAN8_JAN8_extend, uccCouponExtendedCode);
}

int Code39_2D_4507(int rw, int *enable, int *trioptic, int *code39ToCode32, int *code32Prefix,
                   int *checkDigitVerification, int *transmitCheckDigit, int *fullASCII,
                   int *length1, int *length2)
{
    return param(kept2D[2], rw, 9, enable, trioptic, code39ToCode32, code32Prefix,
                 checkDigitVerification, transmitCheckDigit, fullASCII, length1, length2);
}

int Code128_2D_4507(int rw, int *enable, int *uccEan128, int *isbt128, int *enableIsbtConcatenation,
                    int *isbtConcatenationRedundancy)
{
    return param(kept2D[3], rw, 5, enable, uccEan128, isbt128, enableIsbtConcatenation,
                 isbtConcatenationRedundancy);
}

int Code93_2D_4507(int rw, int *enable, int *length1, int *length2)
{
    return param(kept2D[4], rw, 3, enable, length1, length2);
}

int Code11_2D_4507(int rw, int *enable, int *numberOfCheckDigits, int *transmitCheckDigit,
                   int *length1, int *length2)
{
    return param(kept2D[5], rw, 5, enable, numberOfCheckDigits, transmitCheckDigit, length1,
                 length2);
}

int Interleaved2Of5_2D_4507(int rw, int *enable, int *length1, int *length2,
                            int *checkDigitVerification, int *transmitCheckDigit,
                            int *convertToEAN13)
{
    return param(kept2D[6], rw, 6, enable, length1, length2, checkDigitVerification,
                 transmitCheckDigit, convertToEAN13);
}

int Industrial2Of5_2D_4507(int rw, int *enable, int *length1, int *length2)
{
    return param(kept2D[7], rw, 3, enable, length1, length2);
}

int Codabar_2D_4507(int rw, int *enable, int *length1, int *length2, int *clsiEditing,
                    int *notisEditing)
{
    return param(kept2D[8], rw, 5, enable, length1, length2, clsiEditing, notisEditing);
}

int Msi_2D_4507(int rw, int *enable, int *length1, int *length2, int *checkDigitVerification,
                int *transmitCheckDigit, int *checkDigitAlgorithm)
{
    return param(kept2D[9], rw, 6, enable, length1, length2, checkDigitVerification,
                 transmitCheckDigit, checkDigitAlgorithm);
}

int PostalCode_2D_4507(int rw, int *usPostnet, int *usPlanet, int *ukPostal,
                       int *transmitUKcheckDigit, int *japanPostal, int *australianPostal,
                       int *dutchPostal, int *transmitUScheckDigit)
{
    return param(kept2D[10], rw, 8, usPostnet, usPlanet, ukPostal, transmitUKcheckDigit,
                 japanPostal, australianPostal, dutchPostal, transmitUScheckDigit);
}

int GS1_DataBar_2D_4507(int rw, int *enableDataBarOmndirectional, int *enableGS1_DataBarLimited,
                        int *transmitGS1_DataBarExpanded, int *convertToUPC_EAN)
{
    return param(kept2D[11], rw, 4, enableDataBarOmndirectional, enableGS1_DataBarLimited,
                 transmitGS1_DataBarExpanded, convertToUPC_EAN);
}

int Composite_2D_4507(int rw, int *cc_c, int *cc_ab, int *tlc39, int *upcMode, int *beepMode,
                      int *uccEAN128EmulationMode)
{
    return param(kept2D[12], rw, 6, cc_c, cc_ab, tlc39, upcMode, beepMode, uccEAN128EmulationMode);
}

int Symbologies_2D_4507(int rw, int *pdf417, int *microPDF417, int *code128Emulation,
                        int *dataMatrix, int *dataMatrixInverse, int *decodeMirrorImage,
                        int *maxiCode, int *qrCode, int *qrCodeInverse, int *microQR, int *azTech,
                        int *azTechInverse)
{
    return param(kept2D[13], rw, 12, pdf417, microPDF417, code128Emulation, dataMatrix,
                 dataMatrixInverse, decodeMirrorImage, maxiCode, qrCode, qrCodeInverse, microQR,
                 azTech, azTechInverse);
}

int SymbologySecurityLevel_2D_4507(int rw, int *redundancy, int *securityLevel,
                                   int *interCharGapSize)
{
    return param(kept2D[14], rw, 3, redundancy, securityLevel, interCharGapSize);
}

int Matrix2Of5_2D_4507(int rw, int *enable, int *length1, int *length2, int *redundancy,
                       int *checkDigitVerification, int *transmitCheckDigit)
{
    return param(kept2D[15], rw, 6, enable, length1, length2, redundancy, checkDigitVerification,
                 transmitCheckDigit);
}

int Chinese2Of5_2D_4507(int rw, int *enable)
{
    return param(kept2D[16], rw, 1, enable);
}

int MacroPDF_2D_4507(int rw, int *macroPDFTransmit, int *controlHeader, int *escapeChar)
{
    return param(kept2D[17], rw, 3, macroPDFTransmit, controlHeader, escapeChar);
}

int MiscellaneousOption_2D_4507(int rw, int *transmitCodeIdChar, int *sendNoReadMessage)
{
    return param(kept2D[18], rw, 2, transmitCodeIdChar, sendNoReadMessage);
}

int ImageOptions_2D_4507(int rw, int *enable, int *enableWaitCursor, int *decodingAutoexposure,
                         int *decodingIllumination, int *decodeAimingPattern, int *ledIllumination,
                         int *imageAutoexposure, int *imageIllumination, int *gain,
                         int *exposureTime, int *snapshotModeTimeout, int *snapshotAimPattern,
                         int *imageResolution, int *jpgImageOptions, int *qualityValue,
                         int *jpgSizeValue, int *imageFileFormat, int *bitsPerPixel)
{
    return param(kept2D[19], rw, 18, enable, enableWaitCursor, decodingAutoexposure,
                 decodingIllumination, decodeAimingPattern, ledIllumination, imageAutoexposure,
                 imageIllumination, gain, exposureTime, snapshotModeTimeout, snapshotAimPattern,
                 imageResolution, jpgImageOptions, qualityValue, jpgSizeValue, imageFileFormat,
                 bitsPerPixel);
}

int UserPreferences_2D_4507(int rw, int *laserOnTime, int *timeoutBetweenSameSymbol,
                            int *triggerMode)
{
    return param(kept2D[20], rw, 3, laserOnTime, timeoutBetweenSameSymbol, triggerMode);
}

int UserPreferences_1D_SE955(int rw, int *laserOnTime, int *scanAngle,
                             int *timeoutBetweenSameSymbol, int *redundancyLabel,
                             int *bidirectionalRedundancy, int *aimDuration, int *triggerMode)
{
    return param(kept1D[0], rw, 7, laserOnTime, scanAngle, timeoutBetweenSameSymbol,
                 redundancyLabel, bidirectionalRedundancy, aimDuration, triggerMode);
}

int Upc_1D_SE955(int rw, int *enableUPC_A, int *enableUPC_E, int *enableUPC_E1,
                 int *UPC_EAN_JAN_decodeSupplementals, int *UPC_EAN_JAN_supplementalsRedundancy,
                 int *transmitUPC_AcheckDigit, int *transmitUPC_EcheckDigit,
                 int *transmitUPC_E1checkDigit, int *preambleUPC_A, int *preambleUPC_E,
                 int *preambleUPC_E1, int *convertUPC_EtoA, int *convertUPC_E1ToA,
                 int *uccCouponExtendedCode, int *upcEanSecurityLevel)
{
    return param(kept1D[1], rw, 15, enableUPC_A, enableUPC_E, enableUPC_E1,
                 UPC_EAN_JAN_decodeSupplementals, UPC_EAN_JAN_supplementalsRedundancy,
                 transmitUPC_AcheckDigit, transmitUPC_EcheckDigit, transmitUPC_E1checkDigit,
                 preambleUPC_A, preambleUPC_E, preambleUPC_E1, convertUPC_EtoA, convertUPC_E1ToA,
                 uccCouponExtendedCode, upcEanSecurityLevel);
}

int EanJan_1D_SE955(int rw, int *enableEAN8_JAN8, int *enableEAN13_JAN13, int *enableBooklandEAN,
                    int *UPC_EAN_JAN_decodeSupplementals, int *UPC_EAN_JAN_supplementalsRedundancy,
                    int *EAN8_JAN8_extend, int *uccCouponExtendedCode, int *upcEanSecurityLevel)
{
    return param(kept1D[2], rw, 8, enableEAN8_JAN8, enableEAN13_JAN13, enableBooklandEAN,
                 UPC_EAN_JAN_decodeSupplementals, UPC_EAN_JAN_supplementalsRedundancy,
                 EAN8_JAN8_extend, uccCouponExtendedCode, upcEanSecurityLevel);
}

int Code39_1D_SE955(int rw, int *enable, int *trioptic, int *code39ToCode32, int *code32Prefix,
                    int *checkDigitVerification, int *transmitCheckDigit, int *fullASCII,
                    int *length1, int *length2)
{
    return param(kept1D[3], rw, 9, enable, trioptic, code39ToCode32, code32Prefix,
                 checkDigitVerification, transmitCheckDigit, fullASCII, length1, length2);
}

int Code93_1D_SE955(int rw, int *enable, int *length1, int *length2)
{
    return param(kept1D[4], rw, 3, enable, length1, length2);
}

int Interleaved2Of5_1D_SE955(int rw, int *enable, int *length1, int *length2,
                             int *checkDigitVerification, int *transmitCheckDigit,
                             int *convertToEAN13)
{
    return param(kept1D[5], rw, 6, enable, length1, length2, checkDigitVerification,
                 transmitCheckDigit, convertToEAN13);
}

int Industrial2Of5_1D_SE955(int rw, int *enable, int *length1, int *length2)
{
    return param(kept1D[6], rw, 3, enable, length1, length2);
}

int Codabar_1D_SE955(int rw, int *enable, int *length1, int *length2, int *clsiEditing,
                     int *notisEditing)
{
    return param(kept1D[7], rw, 5, enable, length1, length2, clsiEditing, notisEditing);
}

int Msi_1D_SE955(int rw, int *enable, int *length1, int *length2, int *checkDigitVerification,
                 int *transmitCheckDigit, int *checkDigitAlgorithm)
{
    return param(kept1D[8], rw, 6, enable, length1, length2, checkDigitVerification,
                 transmitCheckDigit, checkDigitAlgorithm);
}

int GS1_DataBar_1D_SE955(int rw, int *enableDataBarOmndirectional, int *enableGS1_DataBarLimited,
                         int *transmitGS1_DataBarExpanded, int *convertToUPC_EAN)
{
    return param(kept1D[9], rw, 4, enableDataBarOmndirectional, enableGS1_DataBarLimited,
                 transmitGS1_DataBarExpanded, convertToUPC_EAN);
}

int Code128_1D_SE955(int rw, int *enable, int *uccEan128, int *isbt128)
{
    return param(kept1D[10], rw, 3, enable, uccEan128, isbt128);
}

int MiscellaneousOption_1D_SE955(int rw, int *transmitCodeIdChar, int *sendNoReadMessage)
{
    return param(kept1D[11], rw, 2, transmitCodeIdChar, sendNoReadMessage);
}

int Chinese2Of5_1D_SE955(int rw, int *enable)
{
    return param(kept1D[12], rw, 1, enable);
}

int Code11_1D_SE955(int rw, int *enable, int *numberOfCheckDigits, int *transmitCheckDigit,
                    int *length1, int *length2)
{
    return param(kept1D[13], rw, 5, enable, numberOfCheckDigits, transmitCheckDigit, length1,
                 length2);
}

int NotificationSettings(int rw, int *goodReadBeep, int *enableVibrator, int *vibrationTime,
                         int *ledDuration)
{
    return param(keptOther[0], rw, 4, goodReadBeep, enableVibrator, vibrationTime, ledDuration);
}

int DataOutputSettings(int rw, int *enableKeyboardEmulation, int *autoEnterWay, int *autoEnterChar,
                       int *showCodeType, int *showCodeLen, unsigned char *prefixCode,
                       int prefixCodeLen, unsigned char *suffixCode, int suffixCodeLen)
{
    if (param(keptOther[1], rw, 5, enableKeyboardEmulation, autoEnterWay, autoEnterChar,
              showCodeType, showCodeLen) != 1)
        return ERR_RW;
    bytes(0, rw, prefixCode, prefixCodeLen);
    bytes(1, rw, suffixCode, suffixCodeLen);
    return 1;
}

int RfidSettings(int rw, int *wantToReadUid, int *wantToReadUserData, int *userDataStartByte,
                 int *readUserdataLen, int *useDelim, int *timeout, unsigned char *mifareLoginKey,
                 int loginKeyLength, int *loginKeyType)
{
    if (param(keptOther[2], rw, 7, wantToReadUid, wantToReadUserData, userDataStartByte,
              readUserdataLen, useDelim, timeout, loginKeyType) != 1)
        return ERR_RW;
    bytes(2, rw, mifareLoginKey, loginKeyLength);
    return 1;
}
