/*
 * Console sample: it stops early with the native error code if InitReader does not return 1,
 * otherwise it queries versions and reader type and then reads scans until a read fails.
 */
using System;
using Reader;

// Initialises the reader, prints the versions and the reader type, then reads every scan.
if (ReaderEngineAPI.InitReader() != 1)
{
    Console.WriteLine("InitReader failed: " + ReaderEngineAPI.GetErrorCode());
    return;
}
string netVersion = "", dllVersion = "";
ReaderEngineAPI.GetNETDLLVersion(ref netVersion);
ReaderEngineAPI.GetDllVer(ref dllVersion);
Console.WriteLine("wrapper " + netVersion + ", library " + dllVersion);
// Printed in hex because the reader type is a bit mask of module IDs OR-ed together.
Console.WriteLine("reader type 0x" + ReaderEngineAPI.GetReaderType().ToString("X"));

int codeType = 0;
string data = "";
// Each read waits up to 1000 and accepts at most DATA_MAXLEN; the loop ends at the first failed
// read, whose code is then printed.
while (ReaderEngineAPI.ReadBarcodeData(ref codeType, ref data, ReaderEngineAPI.DATA_MAXLEN, 1000) == 1)
    Console.WriteLine("code type " + codeType + ": " + data);
Console.WriteLine("last error " + ReaderEngineAPI.GetErrorCode());
ReaderEngineAPI.Beeper(0, "");
