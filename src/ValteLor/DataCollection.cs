/*
 * Generic asset list of game data; GetData returns the first entry with a matching master ID, or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValteLor
{
    public abstract class DataCollection<T> : ScriptableObject where T : GameData
    {
        public List<T> dataList;
        
        public T GetData(string masterID) => dataList.Find(data => data.MasterID == masterID);
    }
}
