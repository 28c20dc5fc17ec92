/*
 * Asset holding accessory definitions that are looked up by master ID.
 */
using UnityEngine;

namespace ValteLor
{
    [CreateAssetMenu(fileName = "AccessoryDataCollection", menuName = "SpeechToEngWordGame/DataCollection/AccessoryDataCollection")]
    public class AccessoryDataCollection : DataCollection<AccessoryData> { }
}
