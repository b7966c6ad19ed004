/*
 * Holds a username and key together, set once through the constructor.
 */
namespace PresenterAPI.WebServices
{
    public class Credentials
    {
        public string Username { get; set; }
        public string Key { get; set; }

        public Credentials(string username, string key)
        {
          Username = username;
          Key = key;
        }
    }
}
