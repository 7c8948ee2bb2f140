/*
 * Describes a programmer: its type, serial number and versions, its battery state and the outlet
 * attached to it. The constructor fixes all of these, and none can change afterwards.
 */
namespace Brilavel.EsuControl.Core
{
    public class ProgrammerInformation
    {
        /// <summary>
        /// The connected outlet is OutletType.None when no outlet answers.
        /// </summary>
        public ProgrammerInformation(ProgrammerType programmerType, string serialNumber, string softwareVersion, string hardwareVersion, int chargeOfBattery, bool isBatteryCharging, OutletType connectedOutlet)
        {
            // No value is checked or converted: a null string or any charge number is stored and
            // returned as given.
            ProgrammerType = programmerType;
            SerialNumber = serialNumber;
            SoftwareVersion = softwareVersion;
            HardwareVersion = hardwareVersion;
            ChargeOfBattery = chargeOfBattery;
            IsBatteryCharging = isBatteryCharging;
            ConnectedOutlet = connectedOutlet;
        }

        public ProgrammerType ProgrammerType { get; private set; }
        public string SerialNumber { get; private set; }
        public string SoftwareVersion { get; private set; }
        public string HardwareVersion { get; private set; }
        public int ChargeOfBattery { get; private set; }
        public bool IsBatteryCharging { get; private set; }
        public OutletType ConnectedOutlet { get; private set; }
    }
}
