/*
 * Starts a program, optionally waiting for it, and ends running programs by process id or by name,
 * each result reported as a success flag. The Create overloads narrow down to the six-argument
 * form. The one taking only a command line first splits it into program and arguments. Terminate
 * stops at one process for an id but walks every process that shares a name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
namespace CYSAREX.Implement
{
    /// <summary>
    /// Starts and ends programs. creationFlags and exitCode have no counterpart in .NET's process
    /// start and kill, and are passed over.
    /// </summary>
    public class ProcessManagerImpl
    {
        /// <summary>
        /// U1 marshals the returned flag as a single byte for native callers.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
        public static bool Create(string applicationName, string commandLine, string currentDirectory, Int32 creationFlags, [MarshalAs(UnmanagedType.U1)] bool showWindow, Int32 dwMilliseconds)
        {
            bool bRet = false;
            // A null command line becomes an empty argument string.
            ProcessStartInfo info = new ProcessStartInfo(applicationName, commandLine ?? "");
            // The shell must be off for CreateNoWindow to take effect.
            info.UseShellExecute = false;
            info.CreateNoWindow = !showWindow;
            if (!String.IsNullOrEmpty(currentDirectory))
            {
                info.WorkingDirectory = currentDirectory;
            }
            try
            {
                using (Process process = Process.Start(info))
                {
                    // Success means only that the program started, not how it ended.
                    bRet = true;
                    // 0: no wait; -1: until the program ends.
                    if (dwMilliseconds != 0)
                    {
                        // The wait result is ignored, so a timeout still returns true.
                        process.WaitForExit(dwMilliseconds);
                    }
                }
            }
            catch (Win32Exception)
            {
                // No such program.
            }
            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Create(string applicationName, string commandLine, string currentDirectory, [MarshalAs(UnmanagedType.U1)] bool showWindow, Int32 dwMilliseconds)
        {
            // The overloads below forward with creationFlags 0 and, where absent, no working
            // directory.
            return Create(applicationName, commandLine, currentDirectory, 0, showWindow, dwMilliseconds);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Create(string applicationName, string commandLine, [MarshalAs(UnmanagedType.U1)] bool showWindow, Int32 dwMilliseconds)
        {
            return Create(applicationName, commandLine, null, 0, showWindow, dwMilliseconds);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Create(string commandLine, [MarshalAs(UnmanagedType.U1)] bool bShowWindow, Int32 dwMilliseconds)
        {
            // The program is the first word, or a first part in double quotes; the rest are its
            // arguments.
            Match parts = Regex.Match(commandLine, "^\\s*(?:\"([^\"]*)\"|(\\S+))\\s*(.*)$", RegexOptions.Singleline);
            // For "C:\My App\a.exe" -x y the quoted group gives C:\My App\a.exe and the rest gives
            // -x y; for notepad a.txt the unquoted group gives notepad and the rest a.txt.
            string applicationName = parts.Groups[1].Success ? parts.Groups[1].Value : parts.Groups[2].Value;
            return Create(applicationName, parts.Groups[3].Value, null, 0, bShowWindow, dwMilliseconds);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Terminate(Int32 processID, Int32 exitCode)
        {
            bool bRet = false;
            try
            {
                // An id with no running process throws ArgumentException here.
                using (Process process = Process.GetProcessById(processID))
                {
                    process.Kill();
                    bRet = true;
                }
            }
            catch (ArgumentException)
            {
                // No process has that id.
            }
            catch (InvalidOperationException)
            {
                // The process has already ended.
            }
            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Terminate(string processName, Int32 exitCode)
        {
            bool bRet = false;
            // Every process with this name is tried; if none matches, the loop is skipped and
            // false is returned.
            foreach (Process process in Process.GetProcessesByName(processName))
            {
                using (process)
                {
                    try
                    {
                        process.Kill();
                        // True once at least one process was killed, even if others had already
                        // ended.
                        bRet = true;
                    }
                    catch (InvalidOperationException)
                    {
                        // The process has already ended.
                    }
                }
            }
            return bRet;
        }
    }
}
