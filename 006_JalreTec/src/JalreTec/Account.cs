/*
 * Serializable holder pairing an account's Name with its Id string.
 */
namespace JalreTec
{
    [System.Serializable]
    public class Account
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }
}
