namespace BraneVo
{
	/// <summary>The lock the add-in's menus hold while they are attached; deactivation releases it.</summary>
	public static class catlock
	{
		public static bool Locked { get; private set; } = true;

		public static void Unlock() => Locked = false;
	}
}
