// Stands in for the Windows window manager (user32): the windows that the program opened, by title, each with its topmost flag.
using System;
using System.Collections.Generic;

public class Window
{
    public string title;
    public bool topmost;
}

public static class User32
{
    public static readonly List<Window> windows = new List<Window>();

    public static IntPtr FindWindow(string lpClassName, string lpWindowName)
    {
        return new IntPtr(windows.FindIndex(w => w.title == lpWindowName) + 1);
    }

    // hWndInsertAfter -1 (HWND_TOPMOST) or -2 (HWND_NOTOPMOST) sets the flag; the window is neither moved nor sized here.
    public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
    {
        int i = hWnd.ToInt32() - 1;
        if (i < 0 || i >= windows.Count)
        {
            return false;
        }
        if (hWndInsertAfter.ToInt32() == -1 || hWndInsertAfter.ToInt32() == -2)
        {
            windows[i].topmost = hWndInsertAfter.ToInt32() == -1;
        }
        return true;
    }
}
