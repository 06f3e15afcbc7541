/*
 * Prompts on the console for a username, password, host address and free drive letter, keeps a
 * built-in default for any empty answer (or a non-letter drive), and mounts an ArkEase file system
 * there through Dokan. Debug output is echoed to the console, errors are printed as messages, and
 * the program waits for Enter before exiting.
 */
using DokanNet;
using Lanverio.ArkEaseFileSystem;
using System;
using System.Diagnostics;
using System.IO;

namespace Lanverio.NetworkDrive {

    class Program {
        static void Main(string[] args) {
            string username = "demo_user";
            string password = "<PASSWORD>";
            string host = "203.0.113.10";
            string mountPoint = @"n:\";
            int threadCount = 1;

            Console.WriteLine("\t===================================");
            Console.WriteLine("\tWelcome to ArkEase Pro Cloud Drive!");
            Console.WriteLine("\t===================================\n");
            ConsoleTraceListener listener = new ConsoleTraceListener();
            // Sends Debug output, including Dokan's debug-mode tracing, to the console.
            Debug.Listeners.Add(listener);
            try {
                Console.WriteLine("Input username:");
                var inputName = Console.ReadLine();
                Console.WriteLine("Input password:");
                var color = Console.ForegroundColor;
                // Matching foreground to background hides the typed password; the original color
                // is restored once it is read.
                Console.ForegroundColor = Console.BackgroundColor;
                var inputPassword = Console.ReadLine();
                Console.ForegroundColor = color;
                Console.WriteLine("Input host address:");
                var inputHost = Console.ReadLine();
                Console.WriteLine("Input drive letter:");
                char c;
                bool isUsed;
                var logicalDrives = Directory.GetLogicalDrives();
                do {
                    isUsed = false;
                    // Convert.ToChar needs exactly one character, so empty or longer input throws,
                    // leaves the loop and is reported by the generic catch.
                    c = Convert.ToChar(Console.ReadLine());
                    foreach (var drive in logicalDrives) {
                        // Logical drive strings begin with an upper-case letter, such as "C:\", so
                        // typing "c" is rejected while C: exists.
                        if (char.ToUpper(c).Equals(drive[0])) {
                            isUsed = true;
                            Console.WriteLine("\tTry another one. Make sure the drive letter is not in use.");
                            break;
                        }
                    }
                } while (isUsed);

                username = string.IsNullOrEmpty(inputName) ? username : inputName;
                password = string.IsNullOrEmpty(inputPassword) ? password : inputPassword;
                host = string.IsNullOrEmpty(inputHost) ? host : inputHost;
                if(!host.StartsWith("https://") && !host.StartsWith("http://")) {
                    host = "https://" + host;
                }
                // Typing "e" gives "e:\"; a non-letter such as "5" keeps the default n:\.
                mountPoint = char.IsLetter(c) ? c + ":\\" : mountPoint;
                Console.WriteLine($"mountPoint = {mountPoint}, threadCount = {threadCount}");
                Dokan.Mount(new ArkEaseFileSystem.ArkEaseFileSystem(username, password, host, null, false), mountPoint, DokanOptions.DebugMode, threadCount, null);

                Console.WriteLine("Success");
            }
            catch (DokanException ex) {
                Console.WriteLine($"DokanException: {ex.Message}");
            }
            catch (Exception ex) {
                Console.WriteLine($"Error: {ex.Message}");
            }
            // Keeps the console window open until Enter is pressed.
            Console.ReadLine();
        }
    }
}
