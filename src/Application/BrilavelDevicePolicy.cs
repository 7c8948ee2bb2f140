using Brilavel.EsuControl.Core.EmbeddedResource;

namespace Brilavel.EsuControl.Core.Application
{
    /// <summary>
    /// Device policy that admits only programmer and outlet types within the Brilavel manufacturer
    /// range.
    /// </summary>
    public class BrilavelDevicePolicy: IDevicePolicy
    {
        public BrilavelDevicePolicy()
        {
        }

        public bool IsProgrammerTypeAllowed(ProgrammerType programmerType)
        {
            // Both bounds are inclusive, so the Start and End constants are themselves allowed.
            return (programmerType >= ProgrammerTypeManufacturerConstants.BrilavelStart) && (programmerType <= ProgrammerTypeManufacturerConstants.BrilavelEnd);
        }

        public bool IsOutletTypeAllowed(OutletType outletType)
        {
            return (outletType >= OutletTypeManufacturerConstants.BrilavelStart) && (outletType <= OutletTypeManufacturerConstants.BrilavelEnd);
        }
    }
}
