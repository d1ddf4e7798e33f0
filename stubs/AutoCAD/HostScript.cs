// Stand-in plumbing (no AutoCAD counterpart): where the stand-in Editor takes its answers from and
// writes its echo to. The host program acad.exe sets both from the script it runs.
using System;
using System.Collections.Generic;

namespace Stubs.AutoCAD
{
    public static partial class HostScript
    {
        /// <summary>The script lines still to be read; prompts take their answers from the front.</summary>
        public static Queue<string> Lines { get; set; } = new Queue<string>();
        /// <summary>Command strings queued by SendStringToExecute, run by the host after the current command.</summary>
        public static Queue<string> Pending { get; } = new Queue<string>();
        public static Action<string> Echo { get; set; } = s => Console.Write(s);

        /// <summary>The next answer line, or null when the script has ended (treated as Esc).</summary>
        public static string Next()
        {
            while (Lines.Count > 0 && Lines.Peek().StartsWith(">")) Lines.Dequeue();
            return Lines.Count > 0 ? Lines.Dequeue() : null;
        }
    }
}
