namespace App.Singletons
{
    /// <summary>
    /// The session MainForm.Session refers to; nothing reads it.
    /// </summary>
    public sealed class Session
    {
    }
}
