/*
 * Assigns system-class parameter ids: 0 through 5 are contiguous, and IntelligentPowerSaving then
 * jumps to 45.
 */
namespace Brilavel.EsuControl.Core.Communication.Protocol
{
  public enum RequestParameterSystemId
  {
    Type = 0,
    SerialNumber = 1,
    ProduktNumber = 2,
    SoftwareVersion = 3,
    HardwareVersion = 4,
    BatteryCharge = 5,
    IntelligentPowerSaving = 45
  }
}
