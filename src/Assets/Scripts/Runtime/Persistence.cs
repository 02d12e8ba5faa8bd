/*
 * Holds a single Database that is loaded lazily on first access from database.json in
 * Application.persistentDataPath and written back there as JSON. Public fields are included
 * because the options set IncludeFields. A missing file yields a new Database. SaveUser writes the
 * whole database exactly as SaveDatabase does.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public static class Persistence
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        private static Common.Persistence.Database database;

        public static Common.Persistence.Database Database
        {
            // Load runs only while the cached value is null.
            get { return database ?? (database = Load()); }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "database.json"); }
        }

        private static Common.Persistence.Database Load()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Common.Persistence.Database>(File.ReadAllText(FilePath), Options)
                : new Common.Persistence.Database();
        }

        public static void SaveDatabase()
        {
            // Creates the folder first so WriteAllText does not fail when it is missing.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Database, Options));
        }

        public static void SaveUser()
        {
            SaveDatabase();
        }
    }
}
