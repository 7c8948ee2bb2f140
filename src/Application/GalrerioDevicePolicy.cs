using Brilavel.EsuControl.Core.EmbeddedResource;

namespace Brilavel.EsuControl.Core.Application
{
    /// <summary>
    /// Device policy that admits only programmer and outlet types within the Galrerio manufacturer
    /// range.
    /// </summary>
    public class GalrerioDevicePolicy: IDevicePolicy
    {
        public GalrerioDevicePolicy()
        {
        }

        public bool IsProgrammerTypeAllowed(ProgrammerType programmerType)
        {
            // Both bounds are inclusive, so the Start and End constants are themselves allowed.
            return (programmerType >= ProgrammerTypeManufacturerConstants.GalrerioStart) && (programmerType <= ProgrammerTypeManufacturerConstants.GalrerioEnd);
        }

        public bool IsOutletTypeAllowed(OutletType outletType)
        {
            return (outletType >= OutletTypeManufacturerConstants.GalrerioStart) && (outletType <= OutletTypeManufacturerConstants.GalrerioEnd);
        }
    }
}
