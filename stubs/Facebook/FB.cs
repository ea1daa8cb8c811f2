// Stand-in for the Facebook SDK (Facebook.Unity.FB, AccessToken): the login state, kept in memory; set by the Hive FBHelper stand-in.
namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsLoggedIn { get; set; }
    }

    public class AccessToken
    {
        /// <summary>The logged-in user's token, or null.</summary>
        public static AccessToken CurrentAccessToken { get; set; }

        public string UserId { get; set; }
    }
}
