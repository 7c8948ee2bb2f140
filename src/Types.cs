/*
 * Shared enumerations for programmer and outlet hardware kinds, Wi-Fi security modes, outlet
 * operating modes and outlet status bits. The four non-flag enums use 0 for Unknown, so a
 * default-initialized value reads as Unknown.
 */
namespace Brilavel.EsuControl.Core
{
    public enum ProgrammerType
    {
        Unknown = 0,
        Swp50 = 1,
        Rvp700 = 2
    }

    public enum OutletType
    {
        Unknown = 0,
        None = 1,
        BrilavelEsu51 = 2,
        BrilavelEsu53 = 3,
        BrilavelEsu54 = 4,
        BrilavelEsu56 = 5,
        BrilavelEsu57 = 6,
        GalrerioRv700_8E = 7,
        GalrerioRv700_10E = 8,
        GalrerioRv700_14E = 9,
        GalrerioRv700_17E = 10
    }

    public enum WifiSecurity
    {
        Unknown = 0,
        Open = 1,
        WpaTkipPsk = 2,
        WpaAesPsk = 3,
        Wpa2AesPsk = 4,
        Wpa2MixedPsk = 5
    }

    public enum OutletMode
    {
        Unknown = 0,
        OneCable = 1,
        Legacy = 2,
        Disconnected = 3
    }

    /// <summary>
    /// Values are distinct bits that combine with bitwise OR; for example 1 | 4 = 5 means
    /// programmed and PIN-reset at least once but never reset.
    /// </summary>
    [System.Flags]
    public enum OutletStatusFlags
    {
        None = 0,
        ProgrammedAtLeastOnce = 1,
        ResettedAtLeastOnce = 2,
        PinResettedAtLeastOnce = 4
    }
}
