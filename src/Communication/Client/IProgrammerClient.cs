/*
 * Declares programmer reads and writes covering type, serial number, software and hardware version
 * strings, battery charge and charging state, the power-saving flag and network configuration.
 * Suspend is a separate member from the Dispose that IDisposable supplies.
 */
using System;

namespace Brilavel.EsuControl.Core.Communication.Client
{
  public interface IProgrammerClient : IDisposable
  {
    void Suspend();

    ProgrammerType ReadProgrammerType();
    string ReadProgrammerSerialNumber();
    string ReadProgrammerSoftwareVersion();
    string ReadProgrammerHardwareVersion();
    int ReadProgrammerChargeOfBattery();
    bool ReadProgrammerIsBatteryCharging();
    bool ReadProgrammerIntelligentPowerSavingEnabled();
    void WriteProgrammerIntelligentPowerSavingEnabled(bool enabled);

    /// <summary>
    /// Network settings move as one ProgrammerNetworkConfig object in both directions.
    /// </summary>
    ProgrammerNetworkConfig ReadProgrammerNetworkConfig();
    void WriteProgrammerNetworkConfig(ProgrammerNetworkConfig networkConfig);
  }
}
