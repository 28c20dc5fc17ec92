/*
 * Chooses a URL and key by the selected environment type, caching the matching entry in a static
 * field that the Environment property refreshes whenever the selected type changes.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ValteLor;

[CreateAssetMenu(fileName = "APISettings", menuName = "ValteLor/APISettings")]
public class APISettings : ScriptableObject
{
    static EnvironmentData environment;

    public static APISettings Instance => AppConfig.Instance.Settings.APISettings;
    
    public EnvironmentData.Type currentEnvironment;
    public List<EnvironmentData> environmentData;

    public static EnvironmentData Environment
    {
        get
        {
            // The cache is reloaded when empty or stale; if no entry matches, the lookup yields
            // null, so it runs again on every access.
            if (environment == null || environment.environmentType != Instance.currentEnvironment)
            {
                environment = Instance.GetEnvironment(Instance.currentEnvironment);
            }
            
            return environment;
        }
    }


    
    /// <summary>
    /// Returns the first entry of the given type, so later duplicates of that type are ignored.
    /// </summary>
    public EnvironmentData GetEnvironment(EnvironmentData.Type type) => environmentData.FirstOrDefault(x => x.environmentType == type);


    [System.Serializable]
    public class EnvironmentData
    {
        public enum Type
        {
            Dev,
            QA,
            Prod
        }
        public Type environmentType;
        public string url;
        public string key;
    }
}
