/*
 * Tests the Reader wrapper against a native library that takes its scans from scans.txt in the
 * working directory. Each call returns 1 on success and 0 on failure, and GetErrorCode then gives
 * the native code. Init must write the scan file before InitReader so the scans are picked up. The
 * settings classes are checked by writing values and reading them back, and by reflection over
 * their public static methods.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using NativeDll;
using Reader;
using Xunit;

// The stand-in's state is one per process, so every test lives in this one class and runs in turn.
public class ReaderEngineAPITests
{
    // The stand-in's error codes (stubs/ReaderDllMobile.c).
    const int ERR_NO_MODULE = -1, ERR_TIMEOUT = -2, ERR_BUF_SMALL = -3, ERR_NO_SCAN = -4, ERR_FILE = -5,
              ERR_RW = -6;

    /// <summary>
    /// Each scan line is a code type, a space and the data.
    /// </summary>
    static void Init(string scans)
    {
        File.WriteAllText("scans.txt", scans);
        Assert.Equal(1, ReaderEngineAPI.InitReader());
    }

    [Fact]
    public void Versions()
    {
        string net = "", dll = "", decoder = "";
        Assert.Equal(1, ReaderEngineAPI.GetNETDLLVersion(ref net));
        Assert.Equal("1.0.0.4", net);
        Assert.Equal(1, ReaderEngineAPI.GetDllVer(ref dll));
        Assert.Equal("stand-in 1.0", dll);
        Assert.Equal(1, ReaderEngineAPI.GetDecoderVersion(ReaderEngineAPI.ID_MOD_2D_4507, ref decoder));
        Assert.Equal("SE-4507 decoder stand-in 1.0", decoder);
    }

    [Fact]
    public void ReadsScansWithTheirCodeTypes()
    {
        Init("3 HELLO-128\r\nnot a scan\n11 0123456789012\n");
        // Right after InitReader nothing has been decoded, so the type is 0 and the error code
        // reports no scan.
        Assert.Equal(0, ReaderEngineAPI.GetDecodeType());
        Assert.Equal(ERR_NO_SCAN, ReaderEngineAPI.GetErrorCode());

        int codeType = 0;
        string data = "";
        // The first line's CRLF ending does not become part of the data.
        Assert.Equal(1, ReaderEngineAPI.ReadBarcodeData(ref codeType, ref data, 64, 1000));
        Assert.Equal((3, "HELLO-128"), (codeType, data));
        // GetDecodeData advances to the next scan: the malformed "not a scan" line is skipped and
        // the third line is returned.
        Assert.Equal(1, ReaderEngineAPI.GetDecodeData(ref data, 64));
        Assert.Equal("0123456789012", data);
        Assert.Equal(11, ReaderEngineAPI.GetDecodeType());
        // For the 2D module, GetOutputRecord returns the last decoded data again rather than
        // advancing.
        Assert.Equal(1, ReaderEngineAPI.GetOutputRecord(ReaderEngineAPI.ID_MOD_2D_4507, ref data, 64));
        Assert.Equal("0123456789012", data);
    }

    [Fact]
    public void ReaderTypeAndActiveDevice()
    {
        Init("");
        // The reader type is the OR of three module flags, and the 2D 4507 module is active after
        // initialisation.
        Assert.Equal(ReaderEngineAPI.ID_MOD_2D_4507 | ReaderEngineAPI.ID_MOD_1D_955 | ReaderEngineAPI.ID_MOD_MP_RFID,
                     ReaderEngineAPI.GetReaderType());
        Assert.Equal(ReaderEngineAPI.ID_MOD_2D_4507, ReaderEngineAPI.GetActiveDevice());
        Assert.Equal(1, ReaderEngineAPI.SetActiveDevice(ReaderEngineAPI.ID_MOD_1D_955));
        Assert.Equal(ReaderEngineAPI.ID_MOD_1D_955, ReaderEngineAPI.GetActiveDevice());
        Assert.Equal(1, ReaderEngineAPI.ResetReaderToDefault(ReaderEngineAPI.ID_MOD_MP_RFID));
    }

    [Fact]
    public void TriggerKeyStatus()
    {
        Init("");
        // SetTriggerKey is on _ReaderEngineAPI. The status reads back the set value and leaves the
        // error code at 0.
        Assert.Equal(1, _ReaderEngineAPI.SetTriggerKey(0));
        Assert.Equal(0, ReaderEngineAPI.GetTriggerKeyStatus());
        Assert.Equal(0, ReaderEngineAPI.GetErrorCode());
        Assert.Equal(1, _ReaderEngineAPI.SetTriggerKey(1));
        Assert.Equal(1, ReaderEngineAPI.GetTriggerKeyStatus());
        Assert.Equal(0, ReaderEngineAPI.GetErrorCode());
    }

    [Fact]
    public void BeepsAndPlaysASoundFile()
    {
        string sound = Path.GetTempFileName();
        // Mode 0 beeps without a file. Mode 1 needs an existing file, so once it is deleted the
        // call returns 0 with ERR_FILE.
        Assert.Equal(1, ReaderEngineAPI.Beeper(0, ""));
        Assert.Equal(1, ReaderEngineAPI.Beeper(1, sound));
        File.Delete(sound);
        Assert.Equal(0, ReaderEngineAPI.Beeper(1, sound));
        Assert.Equal(ERR_FILE, ReaderEngineAPI.GetErrorCode());
    }

    [Fact]
    public void FailuresKeepTheNativeCode()
    {
        Init("5 TOO-LONG\n");
        int codeType = 0;
        string data = "", version = "";
        // "TOO-LONG" needs 8 bytes, so a 4-byte limit fails with ERR_BUF_SMALL. The scan is not
        // consumed: the 64-byte read returns it and clears the code, and the next read finds no
        // scans and times out.
        Assert.Equal(0, ReaderEngineAPI.ReadBarcodeData(ref codeType, ref data, 4, 1000));
        Assert.Equal(ERR_BUF_SMALL, ReaderEngineAPI.GetErrorCode());
        Assert.Equal(1, ReaderEngineAPI.ReadBarcodeData(ref codeType, ref data, 64, 1000));
        Assert.Equal(0, ReaderEngineAPI.GetErrorCode());
        Assert.Equal(0, ReaderEngineAPI.ReadBarcodeData(ref codeType, ref data, 64, 1000));
        Assert.Equal(ERR_TIMEOUT, ReaderEngineAPI.GetErrorCode());

        // Each of these IDs is rejected: the call returns 0 and the module error is kept for
        // GetErrorCode.
        Assert.Equal(0, ReaderEngineAPI.SetActiveDevice(ReaderEngineAPI.DC_READER_BC));
        Assert.Equal(ERR_NO_MODULE, ReaderEngineAPI.GetErrorCode());
        Assert.Equal(0, ReaderEngineAPI.GetDecoderVersion(ReaderEngineAPI.ID_MOD_2D, ref version));
        Assert.Equal(ERR_NO_MODULE, ReaderEngineAPI.GetErrorCode());
        Assert.Equal(0, ReaderEngineAPI.ResetReaderToDefault(ReaderEngineAPI.ID_MOD_RFID));
        Assert.Equal(ERR_NO_MODULE, ReaderEngineAPI.GetErrorCode());
    }

    [Fact]
    public void WritesAndReadsBackTheSettingsOfEachClass()
    {
        // The second write swaps a and b, so SE955 stores 0 then 4. Writing to one engine class
        // does not change the other's settings.
        int a = 4, b = 0, c = 0, d = 0, e = 0;
        Assert.Equal(1, _engine2D_4507.Code93_2D_4507(ReaderEngineAPI.WRITE_PARAM, ref a, ref b, ref c));
        Assert.Equal(1, _engine1D_SE955.Code93_1D_SE955(ReaderEngineAPI.WRITE_PARAM, ref b, ref a, ref c));
        // a is set to 9 first, so the read must overwrite it to pass.
        a = 9;
        Assert.Equal(1, _engine2D_4507.Code93_2D_4507(ReaderEngineAPI.READ_PARAM, ref a, ref b, ref c));
        Assert.Equal(4, a);
        Assert.Equal(1, _engine1D_SE955.Code93_1D_SE955(ReaderEngineAPI.READ_PARAM, ref a, ref b, ref c));
        Assert.Equal((0, 4), (a, b));

        // The read buffers are larger than the stored bytes and prefilled. The read zero-fills the
        // rest, giving {1,2,3,0} and {13,0}.
        byte[] prefix = { 1, 2, 3 }, suffix = { 13 }, readPrefix = { 9, 9, 9, 9 }, readSuffix = new byte[2];
        a = 1;
        Assert.Equal(1, _other.DataOutputSettings(ReaderEngineAPI.WRITE_PARAM, ref a, ref b, ref c, ref d, ref e,
                                                  prefix, prefix.Length, suffix, suffix.Length));
        a = 0;
        Assert.Equal(1, _other.DataOutputSettings(ReaderEngineAPI.READ_PARAM, ref a, ref b, ref c, ref d, ref e,
                                                  readPrefix, readPrefix.Length, readSuffix, readSuffix.Length));
        Assert.Equal(1, a);
        Assert.Equal(new byte[] { 1, 2, 3, 0 }, readPrefix);
        Assert.Equal(new byte[] { 13, 0 }, readSuffix);

        // Resetting the 2D module returns its Code93 first value from 4 to 0.
        Assert.Equal(1, ReaderEngineAPI.ResetReaderToDefault(ReaderEngineAPI.ID_MOD_2D_4507));
        Assert.Equal(1, _engine2D_4507.Code93_2D_4507(ReaderEngineAPI.READ_PARAM, ref a, ref b, ref c));
        Assert.Equal(0, a);
    }

    [Fact]
    public void EverySettingsCallReads()
    {
        foreach (var type in new[] { typeof(_engine2D_4507), typeof(_engine1D_SE955), typeof(_other) })
            foreach (var call in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                // Arguments are built from the parameter types: each byte[] gets a one-byte buffer
                // and every other parameter gets a boxed 1. The first argument becomes READ_PARAM.
                var args = call.GetParameters()
                    .Select(p => p.ParameterType == typeof(byte[]) ? (object)new byte[1] : 1).ToArray();
                args[0] = ReaderEngineAPI.READ_PARAM;
                Assert.Equal(1, call.Invoke(null, args));
            }
    }

    [Fact]
    public void AnRwThatIsNeitherReadNorWriteChangesNothing()
    {
        int enable = 1;
        Assert.Equal(1, _engine2D_4507.Chinese2Of5_2D_4507(ReaderEngineAPI.WRITE_PARAM, ref enable));
        enable = 0;
        // An rw value other than READ_PARAM or WRITE_PARAM returns ERR_RW itself rather than 0.
        // The following read shows the stored 1 was not overwritten.
        Assert.Equal(ERR_RW, _engine2D_4507.Chinese2Of5_2D_4507(0x71, ref enable));
        Assert.Equal(1, _engine2D_4507.Chinese2Of5_2D_4507(ReaderEngineAPI.READ_PARAM, ref enable));
        Assert.Equal(1, enable);
    }
}
