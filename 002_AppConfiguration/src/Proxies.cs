using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;

namespace App.Configuration
{
	/// <summary>
	/// Releases a form's designer container.
	/// </summary>
	internal static class UpdaterProfile
	{
		public static void ReleaseContainer(IContainer container)
		{
			container.Dispose();
		}
	}

	/// <summary>
	/// Does for MainForm.Dispose what base.Dispose(disposing) does: Form's own Dispose(bool), called non-virtually.
	/// </summary>
	internal static class FormDisposer
	{
		private static readonly System.Action<Form, bool> baseDispose = CreateBaseDispose();

		public static void ReleaseFormResources(Form form, bool disposing)
		{
			baseDispose(form, disposing);
		}

		private static System.Action<Form, bool> CreateBaseDispose()
		{
			MethodInfo dispose = typeof(Form).GetMethod("Dispose", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(bool) }, null);
			DynamicMethod method = new DynamicMethod("FormDispose", null, new[] { typeof(Form), typeof(bool) }, typeof(Form), true);
			ILGenerator il = method.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_1);
			il.Emit(OpCodes.Call, dispose);
			il.Emit(OpCodes.Ret);
			return (System.Action<Form, bool>)method.CreateDelegate(typeof(System.Action<Form, bool>));
		}
	}
}
