/*
 * Loads the native Volume.so next to the test binaries, binds its start export to a delegate and
 * runs it on arrays of ones, then checks which elements it rescales in place.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace KPO_Course.Tests
{
    //плагин вызывается так же, как в MainWindow: экспорт start через делегат PDoWork
    public class VolumeTests
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void PDoWork(float[] ma, char[] str);

        /// <summary>
        /// The finally block frees the library even if the export lookup or the call throws.
        /// </summary>
        private static void Start(float[] data, string parameters)
        {
            IntPtr hM = NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "Volume.so"));
            try
            {
                IntPtr pProc = NativeLibrary.GetExport(hM, "start");
                PDoWork start = (PDoWork)Marshal.GetDelegateForFunctionPointer(pProc, typeof(PDoWork));
                // Results are read back from data itself.
                start(data, parameters.ToCharArray());
            }
            finally
            {
                NativeLibrary.Free(hM);
            }
        }

        private static float[] Ones(int n)
        {
            float[] data = new float[n];
            Array.Fill(data, 1f);
            return data;
        }

        [Fact]
        public void GainIsAppliedBetweenTimeBoundsOnly()
        {
            float[] data = Ones(8);

            // Indices 2 to 5 become 1.5, so TimeFrom is inclusive and TimeTo is exclusive.
            Start(data, "Громкость|Gain=1.5|TimeFrom=2|TimeTo=6|Size=32|Hz=4410");

            Assert.Equal(new float[] { 1, 1, 1.5f, 1.5f, 1.5f, 1.5f, 1, 1 }, data);
        }

        [Fact]
        public void NothingPastSizeIsWritten()
        {
            float[] data = Ones(8);

            // Size=16 bytes covers four floats, so only indices 0 to 3 are zeroed despite
            // TimeTo=8.
            Start(data, "Громкость|Gain=0|TimeFrom=0|TimeTo=8|Size=16|Hz=4410");

            Assert.Equal(new float[] { 0, 0, 0, 0, 1, 1, 1, 1 }, data);
        }
    }
}
