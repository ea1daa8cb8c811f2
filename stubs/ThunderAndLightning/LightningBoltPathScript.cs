// Stand-in for Thunder and Lightning (DigitalRuby.ThunderAndLightning.LightningBoltPathScript): a bolt along a path of objects; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    [Serializable]
    public struct FloatRange
    {
        public float Maximum;
    }

    [Serializable]
    public class GameObjectList
    {
        public List<GameObject> List = new List<GameObject>();
    }

    public class LightningBoltPathScript : MonoBehaviour
    {
        /// <summary>The objects the bolt runs through, in order.</summary>
        public GameObjectList LightningPath = new GameObjectList();

        /// <summary>The pause between bolts, in seconds.</summary>
        public FloatRange IntervalRange;

        /// <summary>Whether bolts keep coming.</summary>
        public bool Repeat = true;
    }
}
