// Stand-in for Autodesk.Navisworks.Api.ComApi.ComApiBridge: the bridge to the COM API's state object.
using Autodesk.Navisworks.Api.Interop.ComApi;

namespace Autodesk.Navisworks.Api.ComApi
{
    public static partial class ComApiBridge
    {
        private static readonly InwOpState10 state = new OpState();

        public static InwOpState10 State
        {
            get { return state; }
        }

        private sealed class OpState : InwOpState10
        {
        }
    }
}
