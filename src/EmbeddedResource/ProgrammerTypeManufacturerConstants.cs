namespace Brilavel.EsuControl.Core.EmbeddedResource
{
    /// <summary>
    /// Programmer type ranges of each manufacturer; both bounds inclusive.
    /// </summary>
    public static class ProgrammerTypeManufacturerConstants
    {
        public const ProgrammerType BrilavelStart = ProgrammerType.Swp50;
        public const ProgrammerType BrilavelEnd = ProgrammerType.Swp50;
        public const ProgrammerType GalrerioStart = ProgrammerType.Rvp700;
        public const ProgrammerType GalrerioEnd = ProgrammerType.Rvp700;
    }
}
