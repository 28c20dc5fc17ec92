/*
 * Describes where the game can go. Regions hold local sessions, and each session pairs a scene
 * with a session name, a navigable flag and an additive scene. FindSessionNameBySceneName maps a
 * scene back to its session. SetNavigableScenes turns on direct loading of the first listed scene
 * and marks each session navigable or not.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "SessionDataSettings", menuName = "ScriptableObjects/SessionDataSettings", order = 1)]
public class SessionDataSettings : ScriptableObject
{
    [SerializeField] private bool directToScene;
    [SerializeField] private string directToSceneToLoad = "";
    [SerializeField] private List<RegionData> regionDatas;

    public bool DirectToScene => directToScene;
    public string DirectToSceneToLoad => directToSceneToLoad;
    public List<RegionData> RegionDatas => regionDatas;

    /// <summary>
    /// Scans regions in list order and, within each, sessions in order, returning the first match.
    /// If no session's scene matches, it returns string.Empty.
    /// </summary>
    public string FindSessionNameBySceneName(string sceneName)
    {
        foreach (RegionData regionData in regionDatas)
        {
            LocalSessionData foundLocalSessionData = regionData.LocalSessionDatas
                                                    .FirstOrDefault(data => data.SceneName == sceneName);
            if (foundLocalSessionData != null)
            {
                return foundLocalSessionData.SessionName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// sceneNames must hold at least one entry, because index 0 becomes the direct scene. Sessions
    /// whose scene is missing from the list are set non-navigable, so each call replaces the
    /// previous set rather than adding to it.
    /// </summary>
    public void SetNavigableScenes(List<string> sceneNames)
    {
        directToScene = true;
        directToSceneToLoad = sceneNames[0];

        foreach (RegionData regionData in RegionDatas)
        {
            foreach (LocalSessionData localSessionData in regionData.LocalSessionDatas)
            {
                localSessionData.SetNavigable(sceneNames.Contains(localSessionData.SceneName));
            }
        }
    }

    [System.Serializable]
    public class RegionData
    {
        [SerializeField] private string regionName;
        [SerializeField] private string regionID;
        [SerializeField] private List<LocalSessionData> localSessionDatas;

        public string RegionName => regionName;
        public string RegionID => regionID;
        public List<LocalSessionData> LocalSessionDatas => localSessionDatas;
    }

    [System.Serializable]
    public class LocalSessionData
    {
        [SerializeField] private string displayName;
        [SerializeField] private SceneLabelsData sceneLabelsData;
        [SerializeField] private string sessionName;
        [SerializeField] private bool isNavigable;
        [SerializeField] private AdditiveSceneData additiveSceneData;

        public string DisplayName => displayName;

        /// <summary>
        /// Derived from the label data on every read rather than stored.
        /// </summary>
        public string SceneName => sceneLabelsData.FirstDestinationSceneName();
        public string SessionName => sessionName;
        public bool IsNavigable => isNavigable;
        public AdditiveSceneData AdditiveSceneData => additiveSceneData;

        public void SetNavigable(bool value)
        {
            isNavigable = value;
        }
    }
    [System.Serializable]
    public struct AdditiveSceneData
    {
        [SerializeField] private SceneLabelsData sceneLabelsData;

        /// <summary>
        /// Uses the second destination of the connected destinations, while SceneName uses the
        /// first.
        /// </summary>
        public string AdditiveSceneName => sceneLabelsData.ConnectedDestinations.SecondDestinationSceneName();
    }
}
