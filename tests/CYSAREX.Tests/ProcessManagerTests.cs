/*
 * Tests ProcessManagerImpl's static Create and Terminate against real processes on a Unix-like
 * system, using sh, sleep and a renamed copy of /bin/sleep. Each test gets its own temporary
 * folder, which Dispose deletes.
 */
using System;
using System.Diagnostics;
using System.IO;
using CYSAREX.Implement;
using Xunit;

namespace CYSAREX.Tests
{
    public class ProcessManagerTests : IDisposable
    {
        private readonly string m_strFolder = Directory.CreateTempSubdirectory("cysarex").FullName;

        public void Dispose()
        {
            Directory.Delete(m_strFolder, true);
        }

        [Fact]
        public void CreateRunsTheProgramInTheDirectoryGiven()
        {
            // The relative file name can only land in the folder passed as the working directory,
            // so finding it there proves that argument is used.
            Assert.True(ProcessManagerImpl.Create("sh", "-c \"echo done > made.txt\"", m_strFolder, 0, false, -1));
            Assert.True(File.Exists(Path.Combine(m_strFolder, "made.txt")));
        }

        [Fact]
        public void CreateOfAMissingProgramFails()
        {
            // This overload takes one command line holding the program and its arguments. A
            // missing program must give false rather than throw.
            Assert.False(ProcessManagerImpl.Create(Path.Combine(m_strFolder, "missing") + " 1", false, 0));
        }

        [Fact]
        public void TerminateByIdEndsThatProcess()
        {
            using (Process process = Process.Start("sleep", "30"))
            {
                Assert.True(ProcessManagerImpl.Terminate(process.Id, 0));
                Assert.True(process.WaitForExit(5000));
                // Once the process has exited, terminating the same id again must report false.
                Assert.False(ProcessManagerImpl.Terminate(process.Id, 0));
            }
        }

        [Fact]
        public void TerminateByNameEndsEveryProcessOfThatName()
        {
            // A copy under a unique name of at most 15 characters, so only the test's own process ends.
            string name = "cysx" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string program = Path.Combine(m_strFolder, name);
            File.Copy("/bin/sleep", program);
            // Quoting keeps the program path one token even if the temporary folder's path
            // contains spaces.
            Assert.True(ProcessManagerImpl.Create("\"" + program + "\" 30", false, 0));
            Assert.NotEmpty(Process.GetProcessesByName(name));

            Assert.True(ProcessManagerImpl.Terminate(name, 0));
            Stopwatch watch = Stopwatch.StartNew();
            // The process can outlive the Terminate call briefly, so the test polls for up to five
            // seconds before asserting.
            while (Process.GetProcessesByName(name).Length > 0 && watch.ElapsedMilliseconds < 5000)
            {
                System.Threading.Thread.Sleep(10);
            }
            Assert.Empty(Process.GetProcessesByName(name));
        }
    }
}
