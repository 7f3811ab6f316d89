using System;
using UnityEngine;

public class AlwaysOnTop : MonoBehaviour
{
    private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
    private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
    private const uint SWP_NOSIZE = 0x0001;
    private const uint SWP_NOMOVE = 0x0002;

    public void AssignTopmostWindow(string windowTitle, bool topmost)
    {
        IntPtr hWnd = User32.FindWindow(null, windowTitle);
        User32.SetWindowPos(hWnd, topmost ? HWND_TOPMOST : HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
    }
}
