// Stand-in of the UniPasteBoard plug-in (the device clipboard): the clipboard kept in memory.
using System;

public static class UniPasteBoard
{
    static string clipboard = string.Empty;

    public static void GetClipBoardString(Action<string> callback) { callback(clipboard); }

    public static void SetClipBoardString(string text) { clipboard = text ?? string.Empty; }
}
