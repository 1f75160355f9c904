/*
 * Tests MediaConverterImpl against a real converter program that sits beside the test assembly.
 * xUnit builds a new instance for each test, so each test gets a fresh temporary folder, and
 * Dispose deletes it. The constructor initialises the converter with that program and records
 * every progress value in order, so the tests can check the whole sequence. WriteWav builds a
 * source file of any length, so the tests need no sample files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CYSAREX.Implement;
using Xunit;

namespace CYSAREX.Tests
{
    public class MediaConverterTests : IDisposable
    {
        private readonly string m_strFolder = Directory.CreateTempSubdirectory("cysarex").FullName;
        private readonly MediaConverterImpl m_pConverter = new MediaConverterImpl();
        private readonly List<double> m_Progress = new List<double>();

        public MediaConverterTests()
        {
            Assert.Equal(0, m_pConverter.Init(Path.Combine(AppContext.BaseDirectory, "ffconver.exe")));
            m_pConverter.ProgressEvent += value => m_Progress.Add(value);
        }

        public void Dispose()
        {
            Directory.Delete(m_strFolder, true);
        }

        /// <summary>
        /// Writes an 8 kHz, 8-bit mono WAV file of a sawtooth tone.
        /// </summary>
        private string WriteWav(int seconds)
        {
            string path = Path.Combine(m_strFolder, "source.wav");
            // There is one byte per sample at 8000 samples a second, so 2 seconds give 16000 data
            // bytes.
            int size = seconds * 8000;
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts everything after this field: the 36 header bytes that
                // follow, plus the data.
                writer.Write(36 + size);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                // The byte rate is the sample rate × 1 channel × 1 byte, and the block align below
                // is 1.
                writer.Write(8000);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(size);
                for (int i = 0; i < size; i++)
                {
                    // The cast wraps to 0 every 32 samples (32 × 8 = 256), which makes the
                    // sawtooth; 8-bit WAV samples are unsigned.
                    writer.Write((byte)(i * 8));
                }
            }
            return path;
        }

        [Fact]
        public void ConvertWritesTheTargetAndEndsAt100()
        {
            string target = Path.Combine(m_strFolder, "target.mp3");

            Assert.Equal(0, m_pConverter.Convert(WriteWav(2), target));

            Assert.True(new FileInfo(target).Length > 0);
            // The last event must be exactly 100 and every earlier one at most 90, so completion
            // is reported only at the end. The sort check requires that values never fall.
            Assert.Equal(100, m_Progress[m_Progress.Count - 1]);
            Assert.All(m_Progress.GetRange(0, m_Progress.Count - 1), value => Assert.InRange(value, 0, 90));
            Assert.Equal(m_Progress.OrderBy(value => value), m_Progress);
        }

        [Fact]
        public void ConvertOfAMissingSourceFails()
        {
            string target = Path.Combine(m_strFolder, "target.mp3");

            Assert.NotEqual(0, m_pConverter.Convert(Path.Combine(m_strFolder, "missing.wav"), target));
            // A failed conversion must leave no target file behind.
            Assert.False(File.Exists(target));
        }

        [Fact]
        public void InitOfAMissingProgramFails()
        {
            Assert.NotEqual(0, m_pConverter.Init(Path.Combine(m_strFolder, "ffconver.exe")));
        }

        [Fact]
        public void StopEndsARunningConversion()
        {
            bool bStopped = false;
            m_pConverter.ProgressEvent += value =>
            {
                if (value > 0 && value < 100 && !bStopped)
                {
                    bStopped = true;
                    m_pConverter.Stop();
                }
            };

            // Twenty minutes of audio runs long enough for an in-between value to arrive
            // mid-conversion. Calling Stop from inside the handler must make Convert return
            // nonzero.
            Assert.NotEqual(0, m_pConverter.Convert(WriteWav(1200), Path.Combine(m_strFolder, "target.m4a")));
            Assert.True(bStopped);
        }
    }
}
