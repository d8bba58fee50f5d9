// Stand-in for the Facebook SDK for Unity's sign-in (Facebook.Unity.FB): no Facebook app runs here, so a sign-in answers as cancelled unless a host or test sets FB.User.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public class AccessToken
    {
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public interface ILoginResult
    {
        bool Cancelled { get; }
        string Error { get; }
        AccessToken AccessToken { get; }
    }

    public static class FB
    {
        class LoginResult : ILoginResult
        {
            public bool Cancelled { get; set; }
            public string Error { get; set; }
            public AccessToken AccessToken { get; set; }
        }

        const string TokenPrefix = "fb-access-";

        /// Host-facing (not the SDK): the Facebook user id who accepts the next sign-in dialog; null cancels it.
        public static string User;

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            callback?.Invoke(User == null ? new LoginResult { Cancelled = true }
                : new LoginResult { AccessToken = new AccessToken { TokenString = TokenPrefix + User, UserId = User } });

        /// Host-facing (not the SDK): the user a token was issued to, or null; a backend's token check.
        public static string UserOfToken(string token) => token != null && token.StartsWith(TokenPrefix) && token.Length > TokenPrefix.Length ? token.Substring(TokenPrefix.Length) : null;
    }
}
