/*
 * Runs the game host as a separate dotnet process, the way a player would, and returns everything
 * it printed. Each Game owns a fresh folder under the temp path and passes it as XDG_DATA_HOME, so
 * the save file lives there. Save and SaveBoard write that file before a run, Board parses the
 * last printed board, and Dispose deletes the folder. The assembly attribute makes the tests in
 * this assembly run one at a time.
 */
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
        /// <summary>
        /// A new GUID per instance, formatted "N" as 32 hex digits with no dashes, gives every game
        /// an empty folder of its own.
        /// </summary>
        private readonly string dataHome = Path.Combine(Path.GetTempPath(), "alchemia-tests", Guid.NewGuid().ToString("N"));

        public string SaveFile
        {
            get { return Path.Combine(dataHome, "Alchemia", "database.json"); }
        }

        /// <summary>
        /// Prepends "wait 1" and uses the English locale; Run sends exactly the commands it is
        /// given.
        /// </summary>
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
                // All commands go in as one block and input is then closed, so the host reaches
                // end of input once it has run them. Standard output is read to the end before
                // WaitForExit, which keeps a full output pipe from blocking the child.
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

        /// <summary>
        /// Rows come top first as space-separated tokens, and cell i is x = i % 8, y = i / 8, with
        /// y=0 read from the last row. For example, "A-" becomes GroupId 1, EffectType 2 and
        /// PropType 0, and ".H" becomes GroupId 0 and PropType 16.
        /// </summary>
        public void SaveBoard(string level, int swaps, int field, string player, params string[] rows)
        {
            string[] cells = new string[64];
            for (int i = 0; i < 64; i++)
            {
                string token = rows[7 - i / 8].Split(' ')[i % 8];
                int props = 0;
                foreach (char c in token.Substring(1))
                {
                    // Prop letters B, L, S, W, H are bits 1, 2, 4, 8, 16 and may be combined; any
                    // other character adds nothing.
                    props |= "BLSWH".IndexOf(c) >= 0 ? 1 << "BLSWH".IndexOf(c) : 0;
                }
                // A group letter outside A–F, such as '.', becomes 0. The effect is 1 to 4 for the
                // first of + - | * found in the token, and 0 if none is found.
                cells[i] = "{\"GroupId\":" + ("ABCDEF".IndexOf(token[0]) + 1) + ",\"EffectType\":" + ("+-|*".IndexOfAny(token.ToCharArray()) + 1) + ",\"PropType\":" + props + "}";
            }
            Save("{\"Player\":{" + player + "\"SavedGames\":{\"" + level + "\":{\"SwapLimit\":" + swaps + ",\"FieldIndex\":" + field + ",\"Cells\":[" + string.Join(",", cells) + "]}}}}");
        }

        public static string[,] Board(string output)
        {
            // Only the text after the last "Board:" is parsed, so the most recent board wins.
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
