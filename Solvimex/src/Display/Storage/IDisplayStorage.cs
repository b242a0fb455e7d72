/*
 * Storage layer contract for display configurations. Named DisplayItem records and ordered key
 * lists are read, written, renamed and deleted by string key, and a generated flag is read and
 * set. Every method except SetRoot returns a bool marshalled as one byte. The reading methods hand
 * their data back through ref parameters.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solvimex.Display.Type;

namespace Solvimex.Display.Storage
{
    /// <summary>
    /// Display Controlモジュールが情報を保持するレイヤにアクセスさせるインタフェース
    /// </summary>
    internal interface IDisplayStorage
    {
        void SetRoot(string root);
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsGenerated(ref bool b);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetGenerated([MarshalAs(UnmanagedType.U1)] bool b);
        [return: MarshalAs(UnmanagedType.U1)]
        bool ListupItems(ref List<string> items);
        [return: MarshalAs(UnmanagedType.U1)]
        bool ReadItem(string key, ref DisplayItem item);
        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteItem(string key, DisplayItem item);
        [return: MarshalAs(UnmanagedType.U1)]
        bool DeleteItem(string key);
        [return: MarshalAs(UnmanagedType.U1)]
        bool ReadKeys(string key, ref List<string> orders);
        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteKeys(string key, List<string> orders);
        [return: MarshalAs(UnmanagedType.U1)]
        bool RenameItem(string key, string name);
        [return: MarshalAs(UnmanagedType.U1)]
        bool ClearItems();
    }
}
