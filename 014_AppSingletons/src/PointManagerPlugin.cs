using Autodesk.Navisworks.Api.Plugins;
using Calveto_IdSDK;
using JalreTec;

namespace App.Singletons
{
    /// <summary>
    /// The class Navisworks loads: opens the point manager on the active document.
    /// </summary>
    [Plugin("AppSingletons", "APPS", DisplayName = "Point manager")]
    public sealed class PointManagerPlugin : AddInPlugin
    {
        public override int Execute(params string[] parameters)
            {
            Bim360Browser browser = new Bim360Browser();
            browser.Setup(() => IdSDK.OAuth2AccessToken, () => IdSDK.UserName);
            using (MainForm form = new MainForm(browser))
                {
                form.ShowDialog();
                }
            return 0;
            }
    }
}
