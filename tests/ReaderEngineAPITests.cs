using System.IO;
using Reader;
using Xunit;

// The stand-in's state is one per process, so every test lives in this one class and runs in turn.
public class ReaderEngineAPITests
{
    // The stand-in's error codes (stubs/ReaderDllMobile.c).
    const int ERR_NO_MODULE = -1, ERR_TIMEOUT = -2, ERR_BUF_SMALL = -3, ERR_NO_SCAN = -4, ERR_FILE = -5;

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
        Assert.Equal(0, ReaderEngineAPI.GetDecodeType());
        Assert.Equal(ERR_NO_SCAN, ReaderEngineAPI.GetErrorCode());

        int codeType = 0;
        string data = "";
        Assert.Equal(1, ReaderEngineAPI.ReadBarcodeData(ref codeType, ref data, 64, 1000));
        Assert.Equal((3, "HELLO-128"), (codeType, data));
        Assert.Equal(1, ReaderEngineAPI.GetDecodeData(ref data, 64));
        Assert.Equal("0123456789012", data);
        Assert.Equal(11, ReaderEngineAPI.GetDecodeType());
        Assert.Equal(1, ReaderEngineAPI.GetOutputRecord(ReaderEngineAPI.ID_MOD_2D_4507, ref data, 64));
        Assert.Equal("0123456789012", data);
    }

    [Fact]
    public void ReaderTypeAndActiveDevice()
    {
        Init("");
        Assert.Equal(ReaderEngineAPI.ID_MOD_2D_4507 | ReaderEngineAPI.ID_MOD_1D_955 | ReaderEngineAPI.ID_MOD_MP_RFID,
                     ReaderEngineAPI.GetReaderType());
        Assert.Equal(ReaderEngineAPI.ID_MOD_2D_4507, ReaderEngineAPI.GetActiveDevice());
        Assert.Equal(1, ReaderEngineAPI.SetActiveDevice(ReaderEngineAPI.ID_MOD_1D_955));
        Assert.Equal(ReaderEngineAPI.ID_MOD_1D_955, ReaderEngineAPI.GetActiveDevice());
        Assert.Equal(1, ReaderEngineAPI.ResetReaderToDefault(ReaderEngineAPI.ID_MOD_MP_RFID));
    }

    [Fact]
    public void BeepsAndPlaysASoundFile()
    {
        string sound = Path.GetTempFileName();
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
        Assert.Equal(0, ReaderEngineAPI.ReadBarcodeData(ref codeType, ref data, 4, 1000));
        Assert.Equal(ERR_BUF_SMALL, ReaderEngineAPI.GetErrorCode());
        Assert.Equal(1, ReaderEngineAPI.ReadBarcodeData(ref codeType, ref data, 64, 1000));
        Assert.Equal(0, ReaderEngineAPI.GetErrorCode());
        Assert.Equal(0, ReaderEngineAPI.ReadBarcodeData(ref codeType, ref data, 64, 1000));
        Assert.Equal(ERR_TIMEOUT, ReaderEngineAPI.GetErrorCode());

        Assert.Equal(0, ReaderEngineAPI.SetActiveDevice(ReaderEngineAPI.DC_READER_BC));
        Assert.Equal(ERR_NO_MODULE, ReaderEngineAPI.GetErrorCode());
        Assert.Equal(0, ReaderEngineAPI.GetDecoderVersion(ReaderEngineAPI.ID_MOD_2D, ref version));
        Assert.Equal(ERR_NO_MODULE, ReaderEngineAPI.GetErrorCode());
        Assert.Equal(0, ReaderEngineAPI.ResetReaderToDefault(ReaderEngineAPI.ID_MOD_RFID));
        Assert.Equal(ERR_NO_MODULE, ReaderEngineAPI.GetErrorCode());
    }
}
