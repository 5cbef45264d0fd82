/*
 * Provides two console writers behind one interface. Error always writes to the process console.
 * Info drops all output whenever the IL2CPP_TEST_RUNNING_UNDER_TEST_RUNNER environment variable
 * holds a non-empty value. Info re-reads the variable on every stream access and every WriteLine,
 * so the choice follows the environment at call time rather than at startup.
 */
using System;
using System.IO;

namespace Unity.IL2CPP.Common
{
    public static class ConsoleOutput
    {
        private class InfoOutput : IConsoleOutput
        {
            /// <summary>
            /// Under a test runner callers get TextWriter.Null, so writes made straight to these
            /// streams are discarded as well.
            /// </summary>
            public TextWriter Stdout { get { return Silent ? TextWriter.Null : Console.Out; } }
            public TextWriter Stderr { get { return Silent ? TextWriter.Null : Console.Error; } }

            static bool Silent { get { return IsRunningUnderTestRunner; } }

            static bool IsRunningUnderTestRunner
			{
				get { return !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("IL2CPP_TEST_RUNNING_UNDER_TEST_RUNNER")); }
			}

            public void WriteLine()
            {
                if (Silent)
                    return;
                Console.WriteLine();
            }

            public void WriteLine(string msg)
            {
                if (Silent)
                    return;
                Console.WriteLine(msg);
            }

            public void WriteLine(object obj)
            {
                // A null obj throws NullReferenceException here, before the silence check is
                // reached.
                WriteLine(obj.ToString());
            }

            public void WriteLine(string msg, params object[] args)
            {
                // Formatting runs before the silence check, so a malformed format string throws
                // even under a test runner.
                WriteLine(string.Format(msg, args));
            }
        }

        private class ErrorOutput : IConsoleOutput
        {
            public TextWriter Stdout
            {
                get { return Console.Out; }
            }

            public TextWriter Stderr
            {
                get { return Console.Error; }
            }

            public void WriteLine()
            {
                Console.WriteLine();
            }

            public void WriteLine(string msg)
            {
                Console.WriteLine(msg);
            }

            public void WriteLine(object obj)
            {
                // Hands the object to Console unchanged, which writes an empty line for null.
                Console.WriteLine(obj);
            }

            public void WriteLine(string msg, params object[] args)
            {
                Console.WriteLine(msg, args);
            }
        }

        /// <summary>
        /// Both writers are created once at type initialization and shared by all callers.
        /// </summary>
        public static readonly IConsoleOutput Error = new ErrorOutput();
        public static readonly IConsoleOutput Info = new InfoOutput();

        public interface IConsoleOutput
        {
            TextWriter Stdout { get; }
            TextWriter Stderr { get; }

            void WriteLine();
            void WriteLine(string msg);
            void WriteLine(object obj);
            void WriteLine(string msg, params object[] args);
        }
    }
}
