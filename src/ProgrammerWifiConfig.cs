/*
 * Holds Wi-Fi settings for a programmer that cannot change after construction, checking them once
 * in the constructor: client mode, SSID, security, password and channel.
 */
using System;

namespace Brilavel.EsuControl.Core
{
    public class ProgrammerWifiConfig
    {
        public ProgrammerWifiConfig(bool clientMode, string ssid, WifiSecurity security, string password, int channel)
        {
            if (string.IsNullOrWhiteSpace(ssid))
                throw new ArgumentNullException("ssid");
            // Only Open and Unknown may have a null or empty password; a whitespace-only password
            // passes, and the channel gets no range check.
            if (security != WifiSecurity.Open && security != WifiSecurity.Unknown && string.IsNullOrEmpty(password))
                throw new ArgumentNullException("password");

            ClientMode = clientMode;
            Ssid = ssid;
            Security = security;
            Password = password;
            Channel = channel;
        }

        public bool ClientMode { get; private set; }
        public string Ssid { get; private set; }
        public WifiSecurity Security { get; private set; }
        public string Password { get; private set; }
        public int Channel { get; private set; }
    }
}
