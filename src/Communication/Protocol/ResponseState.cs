/*
 * Enumerates response codes. OK is 0 and every other member's name begins with Error, while the
 * values 6, 7, 11 and 12 have no name.
 */
namespace Brilavel.EsuControl.Core.Communication.Protocol
{
  public enum ResponseState
  {
    OK = 0,
    ErrorParameter = 1,
    ErrorLength = 2,
    ErrorUnknownParameterId = 3,
    ErrorInvalidRWCommand = 4,
    ErrorUnknownClassId = 5,
    ErrorDiseqc = 8,
    ErrorNoOutletResponse = 9,
    ErrorPinCode = 10,
    ErrorFrameLength = 13,
    ErrorFrame = 14,
    ErrorInternal = 15
  }
}
