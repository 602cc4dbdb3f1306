// Stand-in part of the game's web server (not available here): the daily-login record per device id,
// kept in a small JSON file: first login of the day and the streak day 1..7 (a day after day 7 starts again at 1).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    sealed class DailyLogins
    {
        public const int StreakLength = 7;
        const string DateFormat = "yyyy-MM-dd";

        public struct Result
        {
            public bool FirstLoginToday;
            public int ConsecutiveLogin;
        }

        sealed class Record
        {
            public string lastLogin { get; set; }
            public int consecutiveLogin { get; set; }
        }

        readonly string _file;
        readonly object _lock = new object();

        public DailyLogins(string file)
        {
            _file = file;
        }

        public Result Login(string deviceId, DateTime today)
        {
            lock (_lock)
            {
                Dictionary<string, Record> records = Load();
                Record record;
                DateTime last = DateTime.MinValue;
                bool known = records.TryGetValue(deviceId, out record)
                    && DateTime.TryParseExact(record.lastLogin, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out last);
                if (known && last.Date == today)
                    return new Result { FirstLoginToday = false, ConsecutiveLogin = Math.Clamp(record.consecutiveLogin, 1, StreakLength) };
                int streak = 1;
                if (known && last.Date == today.AddDays(-1))
                    streak = Math.Clamp(record.consecutiveLogin, 1, StreakLength) % StreakLength + 1;
                records[deviceId] = new Record { lastLogin = today.ToString(DateFormat, CultureInfo.InvariantCulture), consecutiveLogin = streak };
                Save(records);
                return new Result { FirstLoginToday = true, ConsecutiveLogin = streak };
            }
        }

        Dictionary<string, Record> Load()
        {
            if (!File.Exists(_file))
                return new Dictionary<string, Record>();
            try
            {
                return JsonSerializer.Deserialize<Dictionary<string, Record>>(File.ReadAllText(_file)) ?? new Dictionary<string, Record>();
            }
            catch (JsonException)
            {
                return new Dictionary<string, Record>();
            }
        }

        void Save(Dictionary<string, Record> records)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            string temp = _file + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temp, _file, true);
        }
    }
}
