using System;
using System.Runtime.InteropServices;
namespace CYSAREX.Implement
{
    /// <summary>
    /// Every Create and Terminate overload ignores its arguments and returns false, so callers
    /// always see failure and no process is ever started or stopped.
    /// </summary>
    public class ProcessManagerImpl
    {
        /// <summary>
        /// U1 marshals the result as a single byte; keep it matching the other overloads so the
        /// shapes stay interchangeable.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
        public static bool Create(string applicationName, string commandLine, string currentDirectory, Int32 creationFlags, [MarshalAs(UnmanagedType.U1)] bool showWindow, Int32 dwMilliseconds)
        {
            bool s = false;
            return s;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Create(string applicationName, string commandLine, string currentDirectory, [MarshalAs(UnmanagedType.U1)] bool showWindow, Int32 dwMilliseconds)
        {
            bool s = false;
            return s;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Create(string applicationName, string commandLine, [MarshalAs(UnmanagedType.U1)] bool showWindow, Int32 dwMilliseconds)
        {
            bool s = false;
            return s;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Create(string commandLine, [MarshalAs(UnmanagedType.U1)] bool bShowWindow, Int32 dwMilliseconds)
        {
            bool s = false;
            return s;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Terminate(Int32 processID, Int32 exitCode)
        {
            bool s = false;
            return s;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Terminate(string processName, Int32 exitCode)
        {
            bool s = false;
            return s;
        }
    }
}
