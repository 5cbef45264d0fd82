/*
 * Starts a program and waits for it to end. The controller sees each line of the program's
 * output as it arrives, and the result keeps the exit code and both streams in full.
 */
using System.Diagnostics;
using System.Text;

namespace Unity.IL2CPP.Common
{
    public static class Shell
    {
        public class ExecuteArgs
        {
            public string Executable { get; set; }
            public string Arguments { get; set; }

            public string Summary => string.IsNullOrEmpty(Arguments) ? Executable : Executable + " " + Arguments;
        }

        public class ExecuteResult
        {
            public int ExitCode { get; set; }
            public string StdOut { get; set; }
            public string StdErr { get; set; }
        }

        /// <summary>
        /// Shows the program's stdout through ConsoleOutput.Info and its stderr on the error
        /// stream.
        /// </summary>
        public class ConsoleOutputController
        {
            public static readonly ConsoleOutputController Instance = new ConsoleOutputController();

            public void OnStdOut(string line) => ConsoleOutput.Info.WriteLine(line);

            public void OnStdErr(string line) => ConsoleOutput.Error.Stderr.WriteLine(line);
        }

        public static ExecuteResult Execute(ExecuteArgs executeArgs, ConsoleOutputController controller)
        {
            var startInfo = new ProcessStartInfo(executeArgs.Executable, executeArgs.Arguments ?? "")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            var stdout = new StringBuilder();
            var stderr = new StringBuilder();
            using (var process = new Process { StartInfo = startInfo })
            {
                process.OutputDataReceived += (sender, e) =>
                {
                    if (e.Data == null) return;
                    lock (stdout) stdout.AppendLine(e.Data);
                    controller.OnStdOut(e.Data);
                };
                process.ErrorDataReceived += (sender, e) =>
                {
                    if (e.Data == null) return;
                    lock (stderr) stderr.AppendLine(e.Data);
                    controller.OnStdErr(e.Data);
                };
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                process.WaitForExit();
                return new ExecuteResult { ExitCode = process.ExitCode, StdOut = stdout.ToString(), StdErr = stderr.ToString() };
            }
        }
    }
}
