/*
 * Checks the data layer: AppConfig loading settings, master data and saved user data,
 * JsonDataUtility's date formats, null handling, cloning and TSV conversion, chat history edits,
 * branding lookup and player-name fallbacks. Each test runs in the fresh persistent data folder
 * set up by GameTest, so files written under DataPath are what the game reads at startup and
 * writes on quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using Utilities;
using ValteLor;
using UnityEngine;
using Xunit;
using static Utilities.JsonDataUtility;

namespace Tests;

public class DataTests : GameTest
{
    [Fact]
    public void AppConfigLoadsSettingsAndSavedUserDataFromResourcesAndSavesOnQuit()
    {
        // The saved file is written before AppConfig.Instance is first used, because the base
        // constructor cleared that singleton and the user data is read from this folder.
        File.WriteAllText(Path.Combine(DataPath, "playerdata.json"),
            "{\"account\":{\"accountID\":\"42\",\"profile\":{\"username\":\"saved\"}}}");

        var config = AppConfig.Instance;
        Assert.Equal("dev-api-key", APISettings.Environment.key);
        Assert.Equal("Accessory_Beak", MasterDataCollection.Instance.AccessoryDataCollection.GetData("Accessory_Beak").MasterID);

        // The saved account only appears after one engine frame.
        EngineHost.Frame();
        Assert.Equal("42", UserData.Instance.account.accountID);
        Assert.Equal("saved", UserData.Instance.account.profile.username);

        UserData.Instance.account.accountID = "43";
        // Quitting saves the changed account id back to the same file; the expected text has a
        // space after the colon, so the saved JSON is indented.
        EngineHost.Quit();
        Assert.Contains("\"accountID\": \"43\"", File.ReadAllText(Path.Combine(DataPath, "playerdata.json")));
    }

    public class Record
    {
        public DateTime at;
        public ServerTimeStamp server;
        /// <summary>
        /// The default "kept" shows whether a null value in a file overwrites a field on read.
        /// </summary>
        public string note = "kept";
        public List<int> list;
    }

    [Fact]
    public void JsonDataUtilityWritesItsDateFormatsSkipsNullsOnReadAndClones()
    {
        var at = new DateTime(2024, 3, 5, 7, 8, 9, 250);
        // The string cast reads the fraction ".25" as 250 ms, which is stored as 250,000,000
        // nanoseconds, and the value survives a Newtonsoft round trip.
        var stamp = (ServerTimeStamp)"2024-03-05 07:08:09.25";
        Assert.Equal(at, (DateTime)stamp);
        Assert.Equal(250000000, stamp._nanoseconds);
        Assert.Equal(at, (DateTime)DeserializeObject<ServerTimeStamp>(Newtonsoft.Json.JsonConvert.SerializeObject(stamp)));

        API.APIHelper.SaveObjectToFile(new Record { at = at, server = stamp, note = null, list = new() { 1 } }, "saves/record.json");
        // DateTime is written with month, hour, minute and second unpadded, a padded day and no
        // fraction, and ServerTimeStamp as "yyyy/MM/dd HH:mm:ss"; null note is still written.
        Assert.Equal("{\"at\":\"2024-3-05-7-8-9\",\"server\":\"2024/03/05 07:08:09\",\"note\":null,\"list\":[1]}",
            File.ReadAllText(Path.Combine(DataPath, "saves", "record.json")));
        var loaded = API.APIHelper.LoadObjectFromFile<Record>("saves/record.json");
        // Both formats drop the 250 ms, and the null note in the file is skipped, so the field
        // keeps "kept".
        Assert.Equal(("kept", at.AddMilliseconds(-250), at.AddMilliseconds(-250)), (loaded.note, loaded.at, (DateTime)loaded.server));

        // The null "at" is skipped as well, so only the note changes.
        PopulateObject("{\"note\":\"new\",\"at\":null}", loaded);
        var clone = CreateClone(loaded);
        // The clone is deep: its list is a separate instance holding the same value.
        Assert.NotSame(loaded.list, clone.list);
        Assert.Equal(("new", at.AddMilliseconds(-250), 1), (clone.note, clone.at, clone.list.Single()));
        Assert.Equal("2024-3-05-7-8-9", CreateCloneDictionary(loaded)["at"]);
        // The first line becomes the keys, every value stays a string, an empty cell gives "", and
        // the trailing CRLF adds no extra object.
        Assert.Equal("[{\"a\":\"1\",\"b\":\"x y\"},{\"a\":\"2\",\"b\":\"\"}]", TSVToJson("a\tb\r\n1\tx y\r\n2\t\r\n"));
    }

    [Fact]
    public void ChatHistoryTrimsAddsAndEditsTheLastMessage()
    {
        var chat = ScriptableObject.CreateInstance<ChatHistorySettings>();
        ChatHistorySettings.MessageData M(string text) => new() { text = text };
        // On an empty history, ReplaceLast and AppendToLast change nothing, so "lost" never
        // appears.
        chat.ReplaceLast(M("lost"));
        chat.AppendToLast("lost");
        // With a limit of 3, adding "4" drops "1", leaving 2, 3 and 4.
        foreach (var text in new[] { "1", "2", "3", "4" }) chat.Add(M(text), 3);
        chat.ReplaceLast(M(" "));
        chat.AppendToLast("hello");
        chat.AppendToLast("world");
        chat.RemoveOldest();
        // The blank replacement leaves no leading space, the appends are joined by one space, and
        // RemoveOldest dropped "2".
        Assert.Equal(new[] { "3", "hello world" }, chat.Messages.Select(m => m.text));
        chat.Clear();
        // RemoveOldest on an empty history does not throw.
        chat.RemoveOldest();
        Assert.Empty(chat.Messages);
    }

    [Fact]
    public void BrandingFindsTheFirstEntryAndFallsBackToDefault()
    {
        var warnings = new List<string>();
        Application.logMessageReceived += (m, s, t) => { if (t == LogType.Warning) warnings.Add(m); };
        // Builds a Branding asset whose brandData list holds one entry per given brand, then works
        // on an instantiated copy.
        DynamicBrandingData Load(params Brand[] brands) => UnityEngine.Object.Instantiate(Build.Set(Build.Asset<DynamicBrandingData>("Branding"),
            "brandData", brands.Select(b => new BrandData { brand = b }).ToList()));
        var defaultOnly = Load(Brand.Default, Brand.Default);
        var boutiqueOnly = Load(Brand.SampleBoutique);
        // A brand with no entry falls back to the Default entry when one exists and to null
        // otherwise; three warnings are logged in total, the first for the duplicate Default.
        Assert.Equal(Brand.Default, defaultOnly.GetBrandData(Brand.SampleBoutique).brand);
        Assert.Equal(Brand.SampleBoutique, boutiqueOnly.GetBrandData(Brand.SampleBoutique).brand);
        Assert.Null(boutiqueOnly.GetBrandData(Brand.Default));
        Assert.Equal(3, warnings.Count);
        Assert.EndsWith("Duplicate entry for brand: Default", warnings[0]);
    }

    [Fact]
    public void PlayerNameFallsBackToTheUserIdAndEmailSplitsAtTheAt()
    {
        var player = Assets.PlayerProperty;
        player.SetGameUserID("42");
        player.SetPlayerName(" ");
        // A whitespace-only name falls back to "Player_" followed by the user id.
        Assert.Equal("Player_42", player.PlayerName);
        // SplitString keeps the part before "@", returns the whole string when there is no "@",
        // and returns "" for null.
        Assert.Equal(new[] { "ann", "ann", "" }, new[] { "ann@mail.example", "ann", null }.Select(player.SplitString));
    }
}
