using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// The converter module: runs the converter program and reads its progress from the program's
/// error output.
/// </summary>
public static class ConverterModule
{
    private static string m_strConverterPath;
    private static Process m_pProcess;
    private static double m_dDuration;
    private static int m_nProgress;

    /// <summary>
    /// Keeps the converter program's path; returns 0 when the program is there.
    /// </summary>
    public static int initconver(string path)
    {
        m_strConverterPath = path;
        return File.Exists(path) ? 0 : 1;
    }

    /// <summary>
    /// Converts source to target and returns the converter program's exit code.
    /// </summary>
    public static int startconver(string source, string target)
    {
        // A new conversion starts from 0, not from the last one's duration and percent.
        m_dDuration = 0;
        m_nProgress = 0;
        ProcessStartInfo info = new ProcessStartInfo(m_strConverterPath);
        info.ArgumentList.Add("-y");
        info.ArgumentList.Add("-i");
        info.ArgumentList.Add(source);
        info.ArgumentList.Add(target);
        info.UseShellExecute = false;
        info.RedirectStandardInput = true;
        info.RedirectStandardError = true;
        using (Process process = new Process())
        {
            process.StartInfo = info;
            process.ErrorDataReceived += (sender, e) => ReadProgress(e.Data);
            process.Start();
            m_pProcess = process;
            process.BeginErrorReadLine();
            process.WaitForExit();
            m_pProcess = null;
            return process.ExitCode;
        }
    }

    /// <summary>
    /// The percent of the running conversion.
    /// </summary>
    public static int getcurprogress()
    {
        return m_nProgress;
    }

    /// <summary>
    /// Ends the running conversion.
    /// </summary>
    public static int stopconver()
    {
        Process process = m_pProcess;
        if (process != null)
        {
            try
            {
                process.Kill();
            }
            catch (System.InvalidOperationException)
            {
                // The conversion has already ended.
            }
        }
        return 0;
    }

    private static void ReadProgress(string line)
    {
        if (line == null)
        {
            return;
        }
        Match duration = Regex.Match(line, @"Duration: (\d+:\d\d:\d\d\.\d+)");
        if (duration.Success)
        {
            m_dDuration = Seconds(duration.Groups[1].Value);
        }
        Match time = Regex.Match(line, @"time=(\d+:\d\d:\d\d\.\d+)");
        if (time.Success && m_dDuration > 0)
        {
            m_nProgress = (int)System.Math.Min(100, Seconds(time.Groups[1].Value) * 100 / m_dDuration);
        }
    }

    private static double Seconds(string value)
    {
        return System.TimeSpan.Parse(value, CultureInfo.InvariantCulture).TotalSeconds;
    }
}
