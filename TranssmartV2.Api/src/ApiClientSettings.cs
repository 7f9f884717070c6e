using TranssmartV2.Api.Interfaces;

namespace TranssmartV2.Api
{
    /// <summary>
    /// Holds the connection settings for one account. ApiClient reads them on every request and
    /// does not copy them.
    /// </summary>
    public class ApiClientSettings
    {
        /// <summary>
        /// Only stored here. ApiClient never reads this value.
        /// </summary>
        public int Timeout { get; set; }
        public string ApiUrl { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        public string Username { get; set; }
        public bool LogMessages { get; set; }
        public string ApiVersion { get; set; }

        public ApiClientSettings()
        {
        }

        /// <summary>
        /// Contains properties for cached API settings.
        /// </summary>
        /// <param name="account">The account number.</param>
        /// <param name="username">The username for logging into Transsmart website.</param>
        /// <param name="password">The password for logging into Transsmart website.</param>
        /// <param name="apiUrl">The URL API is pointing to.</param>
        /// <param name="apiVersion">The API version.</param>
        /// <param name="timeout">An integer value that the cached settings will last.</param>
        /// <param name="logMessages">Should all API calls be logged.</param>
        public ApiClientSettings(string account, string username, string password, string apiUrl, string apiVersion = "v2", int timeout = 30, bool logMessages = false)
        {
            ApiUrl = apiUrl;
            Account = account;
            Timeout = timeout;
            Username = username;
            Password = password;
            ApiVersion = apiVersion;
            LogMessages = logMessages;
        }
    }

}
