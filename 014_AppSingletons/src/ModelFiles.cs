/*
 * Holds the model file names used with the Navisworks API, plus static state shared by all
 * callers. That state is a COM state handle taken from ComApiBridge when the type is first used, a
 * readiness flag that starts true, and one shared selection collection.
 */
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Interop.ComApi;

namespace App.Singletons
{
    public sealed partial class ModelFiles
    {
        public const string PrimaryModelFile = "APL_XYZ.nwd";
        public const string SrxModelFile = "Srx.nwd";
        public const string TripodModelFile = "Tripod.nwd";

        /// <summary>
        /// Static initializers run on first use of the type, so the Navisworks API must be
        /// available by then.
        /// </summary>
        private static InwOpState10 m_state = ComApiBridge.State;
        private static bool m_isReady = true;
        private static ModelItemCollection m_currentSelection = new ModelItemCollection();

        public static bool IsReady
            {
            get
                {
                return m_isReady;
                }
            }

        public static ModelItemCollection CurrentSelection
            {
            get
                {
                return m_currentSelection;
                }
            }
    }
}
