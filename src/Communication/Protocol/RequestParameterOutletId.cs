/*
 * Assigns outlet-class parameter ids. The numbering has gaps, for example 4 and 7 through 15 are
 * unnamed, so the values are not contiguous.
 */
namespace Brilavel.EsuControl.Core.Communication.Protocol
{
  public enum RequestParameterOutletId
  {
    Type = 0,
    SerialNumber = 1,
    ProductNumber = 2,
    Version = 3,
    Status = 5,
    ErrorLog = 6,
    UserBandSettings = 16,
    Mode = 17,
    PinCode = 18,
    ServiceLed = 19,
    LastProgrammed = 20,
    WriteEnable = 24,
    ResetToDefaults = 31
  }
}
