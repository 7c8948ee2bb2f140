/*
 * Carries what was read about one outlet as values set once by the constructor and read-only
 * afterwards. Nothing here checks or converts them.
 */
using System;

namespace Brilavel.EsuControl.Core
{
    public class OutletInformation
    {
        /// <summary>
        /// Every argument is stored exactly as given, so a null version string or any flag
        /// combination passes through unchanged.
        /// </summary>
        public OutletInformation(OutletType type, int serialNumber, int productNumber, string version, DateTime lastProgrammed, OutletStatusFlags status, bool pinCodeProtected)
        {
            Type = type;
            SerialNumber = serialNumber;
            ProductNumber = productNumber;
            Version = version;
            LastProgrammed = lastProgrammed;
            Status = status;
            PinCodeProtected = pinCodeProtected;
        }

        public OutletType Type { get; private set; }
        public int SerialNumber { get; private set; }
        public int ProductNumber { get; private set; }
        public string Version { get; private set; }
        public DateTime LastProgrammed { get; private set; }
        public OutletStatusFlags Status { get; private set; }
        public bool PinCodeProtected { get; private set; }
    }
}
