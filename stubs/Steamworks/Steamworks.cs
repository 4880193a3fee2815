// Stand-in for Steamworks.NET (the Steam sign-in and achievements service, not available here):
// Init succeeds; achievements set or cleared are kept in memory and logged; callbacks never fire
// (there is no overlay); RestartAppIfNecessary answers as a licence server that refuses (true).
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace Steamworks
{
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public static class SteamAPI
    {
        internal static bool Initialized;

        static SteamAPI()
        {
            PlayerLoop.Resetting += () => Initialized = false;
        }

        public static bool Init()
        {
            Initialized = true;
            Debug.Log("[Steamworks] signed in (stand-in service)");
            return true;
        }

        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }

        /// <summary>Answers as a licence server that refuses: the caller should restart through
        /// Steam (true).</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return true;
        }
    }

    public static class SteamClient
    {
        private static SteamAPIWarningMessageHook_t _warningHook;

        /// <summary>Keeps the hook; the stand-in service raises no warnings.</summary>
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
            _warningHook = pFunction;
        }
    }

    public static class SteamUserStats
    {
        private static readonly HashSet<string> _achieved = new HashSet<string>();

        static SteamUserStats()
        {
            PlayerLoop.Resetting += _achieved.Clear;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.Initialized) return false;
            _achieved.Add(pchName);
            Debug.Log("[Steamworks] achievement set: " + pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            if (!SteamAPI.Initialized) return false;
            _achieved.Remove(pchName);
            Debug.Log("[Steamworks] achievement cleared: " + pchName);
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.Initialized) return false;
            Debug.Log("[Steamworks] stats stored, achievements: " + string.Join(", ", _achieved));
            return true;
        }
    }

    /// <summary>A registered callback; the stand-in service never dispatches one.</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate _func;

        public Callback(DispatchDelegate func)
        {
            _func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }

    public static class Packsize
    {
        // Steamworks packs its callback structs to 4 bytes on Linux and macOS, 8 on Windows.
        public const int value = 4;

        [StructLayout(LayoutKind.Sequential, Pack = value)]
        private struct ValvePackingSentinel_t
        {
            public uint m_u32;
            public ulong m_u64;
            public ushort m_u16;
            public double m_d;
        }

        /// <summary>True when structs are laid out with the packing the service expects.</summary>
        public static bool Test()
        {
            return Marshal.SizeOf(typeof(ValvePackingSentinel_t)) == 24;
        }
    }

    public static class DllCheck
    {
        /// <summary>No native Steam library is loaded, so there is none of the wrong version.</summary>
        public static bool Test()
        {
            return true;
        }
    }
}
