// Stand-in for the CLIC licensing client the AutoCAD add-in validates its licence with: it asks the
// licence client, which has no licence, so every validation comes back unlicensed.
namespace ClicLicensing
{
    public enum ClicStatus { Unlicensed = 0, Licensed = 1 }

    public static class ClicClient
    {
        /// <summary>Validates the product's licence on this machine.</summary>
        public static ClicStatus Validate(string product, out string message) =>
            Licensing.LicenseClient.Check(product, null, out message) ? ClicStatus.Licensed : ClicStatus.Unlicensed;
    }
}
