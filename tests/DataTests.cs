using System.IO;
using ValteLor;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests : GameTest
    {
        [Fact]
        public void AppConfigLoadsSettingsAndSavedUserDataFromResourcesAndSavesOnQuit()
        {
            File.WriteAllText(Path.Combine(DataPath, "playerdata.json"),
                "{\"account\":{\"accountID\":\"42\",\"profile\":{\"username\":\"saved\"}}}");

            var config = AppConfig.Instance;
            Assert.Equal("dev-api-key", APISettings.Environment.key);
            Assert.Equal("Accessory_Beak", MasterDataCollection.Instance.AccessoryDataCollection.GetData("Accessory_Beak").MasterID);

            EngineHost.Frame();
            Assert.Equal("42", UserData.Instance.account.accountID);
            Assert.Equal("saved", UserData.Instance.account.profile.username);

            UserData.Instance.account.accountID = "43";
            EngineHost.Quit();
            Assert.Contains("\"accountID\": \"43\"", File.ReadAllText(Path.Combine(DataPath, "playerdata.json")));
        }
    }
}
