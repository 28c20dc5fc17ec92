/*
 * Toggles a set of GameObjects so each is active only when its state list contains the given
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValteLor
{
    [Serializable]
    public class StateObjects<State>
    where State : Enum
    {
        public List<Data> dataList;

        public void SetActive(State state)
        {
            // An empty states list keeps that object inactive.
            dataList.ForEach(x => x.item.SetActive(x.states.FindIndex(a => a.Equals(state)) >= 0));
        }

        [Serializable]
        public class Data
        {
            public GameObject item;
            public List<State> states;
        }
    }
}
