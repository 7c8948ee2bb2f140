/*
 * Supplies test doubles and helpers shared by the tests: a dictionary-backed IAppPreferences, a
 * settable ITermsOfUseAcceptance that notifies on every write, and a builder and field-by-field
 * comparer for ProgrammerNetworkConfig. Check.Config builds a fixed network setup that varies only
 * in WiFi security and password.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Application;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    /// <summary>In-memory preferences: one dictionary, values kept as written.</summary>
    public class MemoryPreferences : IAppPreferences
    {
        /// <summary>
        /// Public so tests can seed or inspect stored values directly; each write replaces any
        /// earlier value under the same key, whatever its type.
        /// </summary>
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public bool HasValue(string key) => Values.ContainsKey(key);
        public void ClearValue(string key) => Values.Remove(key);
        public void ClearAllValues() => Values.Clear();
        public void WriteBoolean(string key, bool value) => Values[key] = value;
        public void WriteInt(string key, int value) => Values[key] = value;
        public void WriteLong(string key, long value) => Values[key] = value;
        public void WriteFloat(string key, float value) => Values[key] = value;
        public void WriteString(string key, string value) => Values[key] = value;
        public void WriteEnum<T>(string key, T value) where T : struct => Values[key] = value;
        public bool ReadBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public int ReadInt(string key, int defaultValue) => Read(key, defaultValue);
        public long ReadLong(string key, long defaultValue) => Read(key, defaultValue);
        public float ReadFloat(string key, float defaultValue) => Read(key, defaultValue);
        public string ReadString(string key, string defaultValue) => Read(key, defaultValue);
        public T ReadEnum<T>(string key, T defaultValue) where T : struct => Read(key, defaultValue);

        /// <summary>
        /// A stored value of another type than the one requested throws InvalidCastException from
        /// the unboxing cast instead of returning the default; for example, WriteInt then ReadLong
        /// on one key fails, because a boxed int cannot be unboxed as long.
        /// </summary>
        private T Read<T>(string key, T defaultValue) => Values.TryGetValue(key, out var value) ? (T)value : defaultValue;
    }

    public class FakeTermsOfUse : ITermsOfUseAcceptance
    {
        private bool _accepted;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool TermsOfUseAccepted
        {
            get => _accepted;
            // Notifies on every assignment, even when the value is unchanged.
            set { _accepted = value; Raise(); }
        }

        /// <summary>
        /// Public so a test can fire a notification without changing the value.
        /// </summary>
        public void Raise() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TermsOfUseAccepted"));
    }

    public static class Check
    {
        public static void SameConfig(ProgrammerNetworkConfig expected, ProgrammerNetworkConfig actual)
        {
            Assert.Equal(expected.Ip.DhcpEnabled, actual.Ip.DhcpEnabled);
            // Addresses are compared by their string form rather than by object equality.
            Assert.Equal(expected.Ip.Address.ToString(), actual.Ip.Address.ToString());
            Assert.Equal(expected.Ip.SubnetMask.ToString(), actual.Ip.SubnetMask.ToString());
            Assert.Equal(expected.Ip.Gateway.ToString(), actual.Ip.Gateway.ToString());
            Assert.Equal(expected.Wifi.ClientMode, actual.Wifi.ClientMode);
            Assert.Equal(expected.Wifi.Ssid, actual.Wifi.Ssid);
            Assert.Equal(expected.Wifi.Security, actual.Wifi.Security);
            Assert.Equal(expected.Wifi.Password, actual.Wifi.Password);
            Assert.Equal(expected.Wifi.Channel, actual.Wifi.Channel);
        }

        public static ProgrammerNetworkConfig Config(WifiSecurity security, string password)
        {
            // Every field except security and password is a constant, so two configs built with
            // the same arguments pass SameConfig.
            return new ProgrammerNetworkConfig(
                new ProgrammerIpConfig(false, new IpV4Address(192, 168, 7, 20), new IpV4Address(255, 255, 255, 0), new IpV4Address(192, 168, 7, 1)),
                new ProgrammerWifiConfig(true, "Home net", security, password, 11));
        }
    }
}
