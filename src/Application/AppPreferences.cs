/*
 * Defines the connection kinds the app distinguishes and a typed key-value preference store
 * contract: each Write method stores a value under a string key, and each Read method returns the
 * stored value or the caller's default when the key is absent.
 */
namespace Brilavel.EsuControl.Core.Application
{
    public enum AppConnectionType
    {
        Tcp,
        Uart
    }

    public interface IAppPreferences
    {
        bool HasValue(string key);
        void ClearValue(string key);

        void ClearAllValues();

        void WriteBoolean(string key, bool value);
        void WriteInt(string key, int value);
        void WriteLong(string key, long value);
        void WriteFloat(string key, float value);
        void WriteString(string key, string value);
        void WriteEnum<T>(string key, T value) where T : struct;
        bool ReadBoolean(string key, bool defaultValue);
        int ReadInt(string key, int defaultValue);
        long ReadLong(string key, long defaultValue);
        float ReadFloat(string key, float defaultValue);
        string ReadString(string key, string defaultValue);
        T ReadEnum<T>(string key, T defaultValue) where T : struct;
    }
}
