/*
 * Measures time and managed memory between named points and appends one line per snapshot to
 * profile.txt. Every method carries Conditional("PROFILER"), so calls to them are dropped unless
 * PROFILER is defined where they are called; this includes the static constructor's call to
 * Initialize, which otherwise leaves the fields unset. Initialize records the GC baseline, opens
 * the four heap-size counters and starts the timer that TakeSnapshot and Reset later restart.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace RalleTro.WELTERIX.DocEngine.Transformation.PDF
{
    internal static class Profiler
    {
        static Stopwatch Timer;
        static int OldGc0Count;
        static int OldGc1Count;
        static int OldGc2Count;
        static PerformanceCounter Counter0;
        static PerformanceCounter Counter1;
        static PerformanceCounter Counter2;
        static PerformanceCounter Counter3;

        static Profiler()
        {
            Initialize();
        }

        [Conditional("PROFILER")]
        static void Initialize()
        {
            OldGc0Count = GC.CollectionCount(0);
            OldGc1Count = GC.CollectionCount(1);
            OldGc2Count = GC.CollectionCount(2);

            // The category and counter names are localized and must match the performance counters
            // installed on the machine; the last argument opens them read-only.
            Counter0 = new PerformanceCounter(
                "Память CLR .NET",
                "Размер кучи поколения 0",
                Process.GetCurrentProcess().ProcessName,
                true);
            Counter1 = new PerformanceCounter(
                "Память CLR .NET",
                "Размер кучи поколения 1",
                Process.GetCurrentProcess().ProcessName,
                true);
            Counter2 = new PerformanceCounter(
                "Память CLR .NET",
                "Размер кучи поколения 2",
                Process.GetCurrentProcess().ProcessName,
                true);
            Counter3 = new PerformanceCounter(
                "Память CLR .NET",
                "Размер кучи для массивных объектов",
                Process.GetCurrentProcess().ProcessName,
                true);

            Timer = Stopwatch.StartNew();
        }



        [Conditional("PROFILER")]
        public static void TakeSnapshot(string snapshotName)
        {
            // The timer is stopped first, so the counter reads, forced collections and file write
            // are not counted in the elapsed time.
            Timer.Stop();
            // Converts bytes to megabytes; for example, 3145728 bytes gives 3.0.
            var gen0 = Counter0.NextValue() / 1024.0f / 1024.0f;
            var gen1 = Counter1.NextValue() / 1024.0f / 1024.0f;
            var gen2 = Counter2.NextValue() / 1024.0f / 1024.0f;
            var loh = Counter3.NextValue() / 1024.0f / 1024.0f;
            var now0Count = GC.CollectionCount(0);
            var now1Count = GC.CollectionCount(1);
            var now2Count = GC.CollectionCount(2);

            // A forced full collection that also waits for finalizers, so the total-memory column
            // reflects only objects still alive.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            var message = string.Format("{0} | {1:0.###} | {2:0.###} | {3} | {4} | {5} | {6:0.###} | {7:0.###} | {8:0.###} | {9:0.###}{10}",
                snapshotName,
                GC.GetTotalMemory(false) / 1024.0f / 1024.0f,
                Timer.Elapsed.TotalSeconds,
                now0Count - OldGc0Count,
                now1Count - OldGc1Count,
                now2Count - OldGc2Count,
                gen0,
                gen1,
                gen2,
                loh,
                Environment.NewLine);
            // The path is relative, so the file lands in the current working directory.
            File.AppendAllText("profile.txt", message);

            // The baseline is taken after the forced collections, so they are not counted in the
            // next snapshot.
            OldGc0Count = GC.CollectionCount(0);
            OldGc1Count = GC.CollectionCount(1);
            OldGc2Count = GC.CollectionCount(2);

            Timer.Restart();
        }

        [Conditional("PROFILER")]
        public static void Reset()
        {
            // Restarts only the timer; GC counts still run from the last snapshot or from
            // Initialize.
            Timer.Restart();
        }
    }
}
