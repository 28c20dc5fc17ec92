/*
 * Holds the player's UserData and the project settings on a MonoBehaviour loaded from the
 * Resources asset named AppConfig. UserData is persisted as pretty-printed JSON in playerdata.json
 * under Application.persistentDataPath through Unity's JsonUtility. Start loads the file into the
 * instance, and quitting writes it back.
 */
using System;
using System.IO;
using UnityEngine;
using Utilities;

namespace ValteLor
{
    public class AppConfig : MonoBehaviour
    {
        private static AppConfig instance;
        public static AppConfig Instance
        {
            get
            {
                // Outside play mode the Resources asset itself is returned uncached, so changes go
                // to the asset. In play mode one instantiated copy is created on first access and
                // reused.
                if (!Application.isPlaying)
                {
                    return Resources.Load<AppConfig>("AppConfig");
                }

                if (instance is null)
                {
                    instance = Instantiate(Resources.Load<AppConfig>("AppConfig"));
                }
                return instance;
            }
        }

        [SerializeField]
        protected UserData userData;
        public UserData UserData => userData;

        [Serializable]
        public class SettingsData
        {
            [SerializeField]
            protected MasterDataCollection masterDataCollection;
            public MasterDataCollection MasterDataCollection => masterDataCollection;

            [SerializeField]
            protected APISettings apiSettings;
            public APISettings APISettings => apiSettings;
        }

        [SerializeField]
        protected SettingsData settings;
        public SettingsData Settings => settings;

        private string FilePath => Path.Combine(Application.persistentDataPath, "playerdata.json");

        //シーンが切り替わったタイミングでロード
        void Start()
        {
            Load();
        }

        //ゲーム終了直前に保存
        public void OnApplicationQuit()
        {
            Save();
        }

        public void Save()
        {
            var json = JsonUtility.ToJson(userData, prettyPrint: true);
            File.WriteAllText(FilePath, json);
            Debug.Log("Saved to " + FilePath);
        }

        public void Load()
        {
            if (!File.Exists(FilePath))
            {
                return;
            }

            var json = File.ReadAllText(FilePath);
            // Only fields present in the JSON are overwritten, and the others keep their
            // serialized values.
            JsonUtility.FromJsonOverwrite(json, userData);
        }
    }
}
