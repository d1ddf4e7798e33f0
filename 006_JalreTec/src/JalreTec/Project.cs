/*
 * Serializable holder pairing a project's Name with its Id string.
 */
namespace JalreTec
{
    [System.Serializable]
    public class Project
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }
}
