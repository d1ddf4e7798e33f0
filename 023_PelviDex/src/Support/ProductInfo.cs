/*
 * Const strings holding the version year, release letter and build tag.
 */
namespace Support
{
    public static class ProductInfo
    {
        public const string VersionYear = "2027";
        public const string ReleaseLetter = "F";
        public const string BuildTag = "925S1";
    }
}
