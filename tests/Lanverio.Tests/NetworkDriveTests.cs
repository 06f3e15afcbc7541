/*
 * Runs the console drive program's Main in this process, feeding it standard input: user name,
 * password, server URL and drive name, then one drive command per line. The tests then check the
 * printed output and the files in the test server's folder. Run replaces the process-wide Console
 * streams and restores them afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Lanverio.Tests
{
    /// <summary>
    /// Parallel runs are disabled because Run swaps the global Console input and output and edits
    /// Trace.Listeners.
    /// </summary>
    [CollectionDefinition(nameof(NetworkDriveTests), DisableParallelization = true)]
    [Collection(nameof(NetworkDriveTests))]
    public class NetworkDriveTests
    {
        /// <summary>
        /// Runs the program with the prompts' answers and the drive requests on standard input (then a blank
        /// line to unmount and Enter to close); returns what it printed.
        /// </summary>
        static string Run(params string[] lines)
        {
            // Main is static and non-public, so it is found by reflection in the assembly that
            // holds ArkEaseFileSystem.
            MethodInfo main = typeof(ArkEaseFileSystem.ArkEaseFileSystem).Assembly.GetType("Lanverio.NetworkDrive.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            var output = new StringWriter();
            // Lines are joined without a final newline. The first "\n" ends the last command, the
            // second is the blank line that unmounts, and the third is the Enter that closes.
            Console.SetIn(new StringReader(string.Join("\n", lines) + "\n\n\n"));
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
                // ConsoleTraceListeners still registered after the run are removed, so they don't
                // keep writing trace output to the restored console.
                foreach (var listener in Trace.Listeners.OfType<ConsoleTraceListener>().ToList())
                    Trace.Listeners.Remove(listener);
            }
            return output.ToString();
        }

        [Fact]
        public void MountedDriveListsReadsWritesCreatesRenamesAndDeletesServerFiles()
        {
            var server = LibCloudTests.StartServer();
            string local = Path.GetTempFileName();
            File.WriteAllText(local, "written through the drive");
            try
            {
                // The input order is user, password, server URL and drive name "x", then the
                // commands.
                string output = Run("alice", "secret", server.Url, "x", "ls", "cat /report.txt", $"put \"{local}\" /new.txt",
                    "mkdir /Docs", "mv /new.txt /Docs/moved.txt", "rm /report.txt", "ls /Docs");
                Assert.Contains(" report.txt", output);
                Assert.Contains("quarterly report", output);
                Assert.Contains(" moved.txt", output);
                Assert.Equal("written through the drive", File.ReadAllText(Path.Combine(server.Root, "Docs", "moved.txt")));
                Assert.False(File.Exists(Path.Combine(server.Root, "report.txt")));
                // None of the commands may print an error.
                Assert.DoesNotContain("error", output);
                Assert.Contains("Success", output);
            }
            finally
            {
                server.Stop();
                File.Delete(local);
            }
        }

        [Fact]
        public void FailedRequestsAreReportedAndTheDriveStaysMounted()
        {
            var server = LibCloudTests.StartServer("--readonly", "/Locked");
            string local = Path.GetTempFileName();
            try
            {
                string output = Run("alice", "secret", server.Url, "x", "cat /missing.txt", $"put \"{local}\" /Locked/a.txt", "ls /Locked");
                // A failed command prints "error: command: status" and the following commands
                // still run.
                Assert.Contains("error: cat /missing.txt: ObjectNameNotFound", output);
                Assert.Contains("/Locked/a.txt: AccessDenied", output);
                // The refused put leaves the read-only folder empty.
                Assert.Empty(Directory.GetFiles(Path.Combine(server.Root, "Locked")));
                // The drive still unmounts normally after the failures.
                Assert.Contains("x: unmounted.", output);

                // A host typed without a scheme gets https://, which this http server cannot answer.
                output = Run("alice", "secret", server.Url.Substring("http://".Length), "x", "ls");
                Assert.Contains("error: ls: Unsuccessful", output);
                Assert.Contains("Success", output);
            }
            finally
            {
                server.Stop();
                File.Delete(local);
            }
        }
    }
}
