// Stand-in for Steamworks.NET (SteamUser, SteamFriends, SteamUtils): no Steam client runs here, so there is no user, no ticket and no avatar unless a host or test signs one in through SteamLocalUser.
using System;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override string ToString() => m_SteamID.ToString();
    }

    public struct HAuthTicket
    {
        public uint m_HAuthTicket;
    }

    public static class SteamUser
    {
        static uint tickets;
        public static CSteamID GetSteamID() => new CSteamID(SteamLocalUser.id);

        /// The ticket carries the user's id; no ticket (handle 0, length 0) without a user.
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            pcbTicket = 0;
            if (SteamLocalUser.id == 0 || cbMaxTicket < 8) return default;
            BitConverter.GetBytes(SteamLocalUser.id).CopyTo(pTicket, 0);
            pcbTicket = 8;
            return new HAuthTicket { m_HAuthTicket = ++tickets };
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => SteamLocalUser.personaName;
        /// An image handle, or 0 when the user has no avatar.
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend) => steamIDFriend.m_SteamID != 0 && steamIDFriend.m_SteamID == SteamLocalUser.id && SteamLocalUser.avatarRGBA != null ? 1 : 0;
    }

    public static class SteamUtils
    {
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            bool ok = iImage == 1 && SteamLocalUser.avatarRGBA != null;
            pnWidth = ok ? (uint)SteamLocalUser.avatarWidth : 0;
            pnHeight = ok ? (uint)SteamLocalUser.avatarHeight : 0;
            return ok;
        }

        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            if (iImage != 1 || SteamLocalUser.avatarRGBA == null || nDestBufferSize < SteamLocalUser.avatarRGBA.Length) return false;
            SteamLocalUser.avatarRGBA.CopyTo(pubDest, 0);
            return true;
        }
    }

    /// Host-facing (not Steamworks): the user signed in to the absent Steam client, and the ticket check a backend makes.
    public static class SteamLocalUser
    {
        internal static ulong id;
        internal static string personaName = "";
        internal static int avatarWidth, avatarHeight;
        internal static byte[] avatarRGBA;

        /// Signs a user in; the avatar is RGBA, 4 bytes a pixel, top row first as Steam gives it.
        public static void SignIn(ulong steamId, string persona, int width = 0, int height = 0, byte[] rgba = null)
        {
            id = steamId; personaName = persona ?? ""; avatarWidth = width; avatarHeight = height; avatarRGBA = rgba;
        }

        public static void SignOut() => SignIn(0, "");

        /// The Steam user whose ticket this is (lower-case hex, as sent to a backend), or null.
        public static string UserOfTicket(string hex)
        {
            if (hex == null || hex.Length != 16) return null;
            try { return BitConverter.ToUInt64(Convert.FromHexString(hex), 0).ToString(); }
            catch (FormatException) { return null; }
        }
    }
}
