namespace Gardanor.Shared.Models
{
    /// <summary>
    /// A built-in email and password pair, read from the settings.
    /// </summary>
    public class ServiceCredentials
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
