using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using ClicLicensing;

namespace BraneVo
{
	public partial class GTPSCommands
	{
		/// <summary>Loads the add-in's user settings.</summary>
		private void setGlobalPreferences()
		{
			WELCOME.WELCOME.loadsettings();
		}

		/// <summary>Reads the licence information saved on this machine.</summary>
		public static void GetClicSaves()
		{
			ModuleSecurity.GetSecureInformation();
		}

		/// <summary>Reports the background licence validation on the command line.</summary>
		private void OnLicensingChecked(Task<ClicStatus> check)
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			doc?.Editor.WriteMessage("\nLicence validation: " + (check.IsFaulted ? check.Exception.InnerException.Message : check.Result.ToString()) + "\n");
		}
	}
}
