/*
 * Central host object that records a current phase, owner window details and the subscribers to a
 * Changed event. On construction it sets up a hidden control so that a Windows Forms
 * synchronization context exists on the creating thread, then starts a new SessionState. The
 * constants name the product and its registry location.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using DRADATOR;
using DRADATOR.Model;
using App.Markers;

namespace Hangers;

public sealed partial class AppHost
{
	private delegate void EventCallback(object sender, EventArgs e);

	private SynchronizationContext syncContext;

	private static Control marshalControl;

	public const string ProductCode = "APL";

	public const string RegistryRoot = "Software\\Autodesk\\Autodesk Point Layout\\";

	public const string VendorCode = "Adlm";

	public const string ConfigSection = "Config";

	public const string ProductName = "Autodesk Point Layout 2027";

	public const string ProductVersion = "2027.0.0.F";

	private EventHandler changedHandler;

	private int phase;

	public string ownerName;

	public int ownerIndex;

	public IWin32Window owner;

	public event EventHandler Changed
	{
		// Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls cannot
		// lose a handler while the delegates are combined.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			changedHandler = (EventHandler)Delegate.Combine(changedHandler, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			changedHandler = (EventHandler)Delegate.Remove(changedHandler, value);
		}
	}

	public int Phase
	{
		get
		{
			return phase;
		}
		set
		{
			phase = value;
		}
	}

	public AppHost()
	{
		phase = 0;
		// syncContext is an instance field and is still null here, so each new AppHost replaces
		// the static marshalControl and captures the context again.
		if (syncContext == null)
		{
			marshalControl = new Control();
			// Constructing a Control installs a WindowsFormsSynchronizationContext on this thread
			// if none is set, and CreateControl also creates its handle, so the Current value read
			// next belongs to this thread.
			marshalControl.CreateControl();
			syncContext = SynchronizationContext.Current;
		}
		this.session = new SessionState();
	}
}
