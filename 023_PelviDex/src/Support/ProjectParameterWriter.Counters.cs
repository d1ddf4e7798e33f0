namespace Support
{
    public partial class ProjectParameterWriter
    {
        /// <summary>The counter key of a point type: its first word and "Start" ("Duct Pt" gives DuctStartKey).</summary>
        public static string GetName(string typeName) => (typeName ?? "").Trim().Split(' ')[0] + "Start";
    }
}
