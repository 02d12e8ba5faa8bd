using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alchemia.Tests
{
    // Starts the host as a player would, with a save folder of its own, types the commands and returns what it printed.
    public sealed class Game : IDisposable
    {
        private readonly string dataHome = Path.Combine(Path.GetTempPath(), "alchemia-tests", Guid.NewGuid().ToString("N"));

        public string SaveFile
        {
            get { return Path.Combine(dataHome, "Alchemia", "database.json"); }
        }

        public string Play(params string[] commands)
        {
            return Run("en_US.UTF-8", "wait 1\n" + string.Join("\n", commands));
        }

        public string Run(string lang, params string[] commands)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            info.Environment["XDG_DATA_HOME"] = dataHome;
            info.Environment["LANG"] = lang;
            using (Process process = Process.Start(info))
            {
                process.StandardInput.WriteLine(string.Join("\n", commands));
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public void Save(string json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            File.WriteAllText(SaveFile, json);
        }

        public static string[,] Board(string output)
        {
            string[] rows = output.Substring(output.LastIndexOf("Board:")).Split('\n');
            string[,] cells = new string[8, 8];
            for (int y = 0; y < 8; y++)
            {
                string[] tokens = rows[8 - y].Split(' ');
                for (int x = 0; x < 8; x++)
                {
                    cells[x, y] = tokens[x + 1];
                }
            }
            return cells;
        }

        public void Dispose()
        {
            if (Directory.Exists(dataHome))
            {
                Directory.Delete(dataHome, true);
            }
        }
    }
}
