/*
 * Root asset of definition collections, reached through the app config's settings.
 */
using UnityEngine;

namespace ValteLor
{
    [CreateAssetMenu(fileName = "MasterDataCollection", menuName = "SpeechToEngWordGame/DataCollection/MasterDataCollection")]
    public class MasterDataCollection : ScriptableObject
    {
        /// <summary>
        /// Reads the configured asset on each access, so whichever asset the settings reference is
        /// used.
        /// </summary>
        public static MasterDataCollection Instance => AppConfig.Instance.Settings.MasterDataCollection;
        
        [SerializeField] private AccessoryDataCollection accessoryDataCollection;
        public AccessoryDataCollection AccessoryDataCollection => accessoryDataCollection;
    }
}
