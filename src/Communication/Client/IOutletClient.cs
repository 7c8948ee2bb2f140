/*
 * Declares read and write operations on an outlet, where every member takes an address that
 * defaults to 0, so callers may omit it. Most settings come as Read and Write pairs over typed
 * values such as OutletType, OutletMode and OutletStatusFlags, and the interface is disposable.
 */
using System;

namespace Brilavel.EsuControl.Core.Communication.Client
{
  public interface IOutletClient : IDisposable
  {
    OutletType ReadOutletType(int address = 0);

    int ReadOutletSerialNumber(int address = 0);
    int ReadOutletProductNumber(int address = 0);
    string ReadOutletVersion(int address = 0);
    DateTime ReadOutletLastProgrammed(int address = 0);
    void WriteOutletLastProgrammed(DateTime lastProgrammed, int address = 0);
    OutletStatusFlags ReadOutletStatus(int address = 0);
    int ReadOutletUserBandSettings(int address = 0);
    void WriteOutletUserBandSettings(int ubs, int address = 0);
    OutletMode ReadOutletMode(int address = 0);
    void WriteOutletMode(OutletMode mode, int address = 0);
    /// <summary>
    /// PIN handling is split across four members: a protection check, writing a new code, a
    /// bool-returning code check, and WriteEnable, which also takes a PIN.
    /// </summary>
    bool ReadOutletPinProtected(int address = 0);
    void WriteOutletPinCode(int pin, int address = 0);
    bool CheckPinCode(int pin, int address = 0);
    void WriteEnable(int pin, int address = 0);
    bool ReadOutletServiceLed(int address = 0);
    void WriteOutletServiceLed(bool on, int address = 0);
    void ResetOutletToFactoryDefaults(int address = 0);
  }
}
