/*
 * Defines a bit-flag log level, codes for a missing key, token, login or title, and the choice of
 * web request backend.
 */
using System;

namespace PlayFab
{
    [Flags]
    public enum PlayFabLogLevel
    {
        None = 0,
        Debug = 1,
        Info = 2,
        Warning = 4,
        Error = 8,
        /// <summary>
        /// 15 is 1|2|4|8, so All sets every level bit.
        /// </summary>
        All = 15
    }

    public enum PlayFabExceptionCode
    {
        DeveloperKeyNotSet,
        EntityTokenNotSet,
        NotLoggedIn,
        TitleNotSet
    }

    public enum WebRequestType
    {
        UnityWww,
        HttpWebRequest,
        UnityWebRequest,
        CustomHttp
    }
}
