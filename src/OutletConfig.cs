namespace Brilavel.EsuControl.Core
{
    public class OutletConfig
    {
        /// <summary>
        /// Bit n of the user band settings set means user band n+1 is on.
        /// </summary>
        public OutletConfig(int userBandSettings, OutletMode mode, bool serviceLed)
        {
            UserBandSettings = userBandSettings;
            Mode = mode;
            ServiceLed = serviceLed;
        }

        public int UserBandSettings { get; private set; }
        public OutletMode Mode { get; private set; }
        public bool ServiceLed { get; private set; }
    }
}
