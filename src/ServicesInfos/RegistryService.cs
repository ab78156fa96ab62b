/*
 * Stores and reads named values under a fixed set of registry paths chosen by PathType. Most
 * operations work in HKEY_CURRENT_USER; only the two LocalMachine methods open HKEY_LOCAL_MACHINE.
 * Each public method maps its PathType to a subkey path with GetRegistryPath and delegates to a
 * private helper that opens the key, acts, and disposes it. The helpers swallow exceptions: writes
 * and deletes report false and reads fall back to the supplied default, though the Set methods do
 * not pass the write result on.
 */
#pragma warning disable
using Microsoft.Win32;
using System;
using System.Data;
using System.Security.Cryptography;

namespace ServicesInfos
{
    public static class RegistryService
    {
        /// <summary>
        /// Each member selects one subkey path in GetRegistryPath.
        /// </summary>
        public enum PathType
        {
            ClipDown,
            Test,
            Auth,
            BralaLor,
            Webview64,
            Webview86
        }

        public static void SetRegistry(string key, object value, PathType pathType)
        {
            Write(GetRegistryPath(pathType), key, value, GetValueKind(value));
        }

        public static T GetRegistry<T>(string key, PathType pathType, T defaultValue = default)
        {
            return Read(GetRegistryPath(pathType), key, defaultValue);
        }

        public static void SetRegistryLocalMachine(string key, object value, PathType pathType)
        {
            WriteToRegistry(RegistryHive.LocalMachine, GetRegistryPath(pathType), key, value, GetValueKind(value));
        }

        public static T GetRegistryLocalMachine<T>(string key, PathType pathType, T defaultValue = default)
        {
            return ReadFromRegistry(RegistryHive.LocalMachine, GetRegistryPath(pathType), key, defaultValue);
        }

        public static bool CheckRegistry(string key, PathType pathType)
        {
            return Exists(GetRegistryPath(pathType), key);
        }

        public static bool RemoveRegistry(string key, PathType pathType)
        {
            return Delete(GetRegistryPath(pathType), key);
        }

        public static bool RemovePath(PathType pathType)
        {
            return ClearRegistryPath(GetRegistryPath(pathType));
        }

        /// <summary>
        /// Maps a value's runtime type to its registry kind: int and bool to DWord, long to QWord,
        /// string to String, byte[] to Binary. Any other type, including null, throws
        /// ArgumentException before the registry is touched. That throw happens outside the
        /// helpers' try blocks, so it reaches the caller of the Set methods.
        /// </summary>
        private static RegistryValueKind GetValueKind(object value)
        {
            if (value is int)
                return RegistryValueKind.DWord;
            if (value is long)
                return RegistryValueKind.QWord;
            if (value is string)
                return RegistryValueKind.String;
            // SetValue stores a bool under DWord as 1 or 0. Read and ReadFromRegistry turn a
            // nonzero int back into true when T is bool.
            if (value is bool)
                return RegistryValueKind.DWord;
            if (value is byte[])
                return RegistryValueKind.Binary;

            throw new ArgumentException("Unsupported value type", nameof(value));
        }

        /// <summary>
        /// A value outside the listed cases yields an empty string as the path.
        /// </summary>
        private static string GetRegistryPath(PathType type)
        {
            switch (type)
            {
                case PathType.ClipDown:
                    return @"SOFTWARE\RenviVio\ClipDown";
                case PathType.Auth:
                    return @"SOFTWARE\RenviVio\ClipDown\Auth";
                case PathType.BralaLor:
                    return @"SOFTWARE\BralaLor";
                case PathType.Test:
                    return @"SOFTWARE\RenviVio\CashMate";
                case PathType.Webview64: // 64비트 기본 값
                    // The two Webview entries differ only in the WOW6432Node segment.
                    return @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
                case PathType.Webview86:
                    return @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
                default:
                    return "";
            }
        }

        private static bool Write(string baseRegistryPath, string key, object value, RegistryValueKind valueKind)
        {
            try
            {
                // CreateSubKey opens the key if it exists and creates every missing level
                // otherwise, so a write needs no prior setup.
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(baseRegistryPath))
                {
                    rk.SetValue(key, value, valueKind);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static T Read<T>(string baseRegistryPath, string key, T defaultValue)
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(baseRegistryPath))
                {
                    if (rk != null)
                    {
                        // GetValue returns defaultValue when the name is absent, so a missing
                        // value passes the same type checks and comes back as the default.
                        var value = rk.GetValue(key, defaultValue);
                        if (value != null)
                        {
                            // DWord values come back as int, so a bool request converts them: a
                            // stored 1 reads as true and 0 as false.
                            if (typeof(T) == typeof(bool) && value is int intValue)
                            {
                                return (T)(object)(intValue != 0);
                            }
                            // If the stored kind does not match T, e.g. a String value read as
                            // int, the default is returned instead of a converted value.
                            if (value is T)
                            {
                                return (T)value;
                            }
                        }
                    }
                }
            }
            catch { }
            return defaultValue;
        }

        private static bool WriteToRegistry(RegistryHive registryHive, string baseRegistryPath, string key, object value, RegistryValueKind valueKind)
        {
            try
            {
                // RegistryView.Default follows the process bitness, so a 32-bit process sees the
                // 32-bit view of HKEY_LOCAL_MACHINE. Writing there often needs elevated rights,
                // and a denial ends in false.
                using (RegistryKey rk = RegistryKey.OpenBaseKey(registryHive, RegistryView.Default).CreateSubKey(baseRegistryPath))
                {
                    rk.SetValue(key, value, valueKind);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static T ReadFromRegistry<T>(RegistryHive registryHive, string baseRegistryPath, string key, T defaultValue)
        {
            try
            {
                using (RegistryKey rk = RegistryKey.OpenBaseKey(registryHive, RegistryView.Default).OpenSubKey(baseRegistryPath))
                {
                    if (rk != null)
                    {
                        // Same conversion rules as Read, applied to the chosen hive.
                        var value = rk.GetValue(key, defaultValue);
                        if (value != null)
                        {
                            if (typeof(T) == typeof(bool) && value is int intValue)
                            {
                                return (T)(object)(intValue != 0);
                            }
                            if (value is T)
                            {
                                return (T)value;
                            }
                        }
                    }
                }
            }
            catch { }
            return defaultValue;
        }

        private static bool Delete(string baseRegistryPath, string key)
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(baseRegistryPath, true))
                {
                    if (rk != null)
                    {
                        // With throwOnMissingValue false, deleting an absent name is not an error,
                        // so this returns true whenever the key exists, whether or not the value
                        // was there.
                        rk.DeleteValue(key, false);
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            // Reached when the key does not exist.
            return false;
        }

        private static bool Exists(string baseRegistryPath, string key)
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(baseRegistryPath))
                {
                    if (rk != null)
                    {
                        // Any value kind counts as present; null from GetValue means the name is
                        // absent.
                        return rk.GetValue(key) != null;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Empties the key without deleting it: first every value, then every subkey tree, leaving
        /// the key itself in place. Returns true only when the key existed. A failure part way
        /// leaves the already-deleted items gone and returns false.
        /// </summary>
        private static bool ClearRegistryPath(string baseRegistryPath)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(baseRegistryPath, true))
                {
                    if (key != null)
                    {
                        foreach (string valueName in key.GetValueNames())
                        {
                            // DeleteValue without the flag throws if a listed value no longer
                            // exists, and the catch turns that into false.
                            key.DeleteValue(valueName);
                        }
                        foreach (string subKeyName in key.GetSubKeyNames())
                        {
                            key.DeleteSubKeyTree(subKeyName);
                        }
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
    }
}
