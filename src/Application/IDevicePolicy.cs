/*
 * Decides which programmer and outlet types the app may work with.
 */
namespace Brilavel.EsuControl.Core.Application
{
    public interface IDevicePolicy
    {
        bool IsProgrammerTypeAllowed(ProgrammerType programmerType);
        bool IsOutletTypeAllowed(OutletType outletType);
    }
}
