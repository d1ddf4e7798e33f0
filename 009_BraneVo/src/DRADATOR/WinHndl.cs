/*
 * Wraps a raw window handle as an IWin32Window, so it can be passed wherever Windows Forms expects
 * one, such as a dialog owner.
 */
using System;
using System.Windows.Forms;

namespace DRADATOR;

public class WinHndl : IWin32Window
{
	private IntPtr _hwnd;

	public IntPtr Handle => _hwnd;

	public WinHndl(IntPtr h)
	{
		_hwnd = h;
	}
}
