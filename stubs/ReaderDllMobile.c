/*
 * Stand-in for ReaderDllMobile.dll, the native library of the handheld's barcode and RFID reader,
 * which belongs to the device and is not here. It exports the entry points that
 * src/NativeDll/ReaderDllMobile_Net.cs declares and keeps the reader's state in memory. Its scans
 * come from scans.txt in the current folder, one "<code type> <data>" a line, loaded at init.
 * The build compiles it into the output folder as libReaderDllMobile.dll.so.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ID_MOD_2D_4507  0x0040
#define ID_MOD_1D_955   0x0080
#define ID_MOD_MP_RFID  0x0100
#define MODULES         (ID_MOD_2D_4507 | ID_MOD_1D_955 | ID_MOD_MP_RFID)

/* Error codes, one a kind of failure. */
#define ERR_NO_MODULE   -1  /* the target names none of the device's modules */
#define ERR_TIMEOUT     -2  /* no scan is left to read */
#define ERR_BUF_SMALL   -3  /* the caller's buffer is too small */
#define ERR_NO_SCAN     -4  /* no scan has been taken yet */
#define ERR_FILE        -5  /* the sound file does not open */

static char *scans;             /* scans.txt as loaded at init */
static size_t scansLen, next;   /* its length, and where the next scan's line starts */
static const char *lastData;    /* the last scan taken, NULL before any */
static int lastLen, lastType;
static int active = ID_MOD_2D_4507, trigger = 1;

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
