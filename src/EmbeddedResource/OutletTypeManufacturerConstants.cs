namespace Brilavel.EsuControl.Core.EmbeddedResource
{
    /// <summary>
    /// Outlet type ranges of each manufacturer; both bounds inclusive.
    /// </summary>
    public static class OutletTypeManufacturerConstants
    {
        public const OutletType BrilavelStart = OutletType.BrilavelEsu51;
        public const OutletType BrilavelEnd = OutletType.BrilavelEsu57;
        public const OutletType GalrerioStart = OutletType.GalrerioRv700_8E;
        public const OutletType GalrerioEnd = OutletType.GalrerioRv700_17E;
    }
}
