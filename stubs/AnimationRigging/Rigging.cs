// Stand-in for Unity's Animation Rigging package (UnityEngine.Animations.Rigging): rig weights, rig layers and constraint data; no IK is solved.
using System.Collections.Generic;

namespace UnityEngine.Animations.Rigging
{
    /// <summary>
    /// Here Rig keeps its weight only as a serialized field, while the package's Rig also exposes
    /// it through a weight property.
    /// </summary>
    public class Rig : MonoBehaviour
    {
        [SerializeField, Range(0f, 1f)] float m_Weight = 1f;
    }

    [System.Serializable]
    public class RigLayer
    {
        [SerializeField] Rig m_Rig;
        [SerializeField] bool m_Active = true;
        public RigLayer() : this(null) { }
        public RigLayer(Rig rig, bool active = true) { m_Rig = rig; m_Active = active; }
        public bool active { get => m_Active; set => m_Active = value; }
    }

    public class RigBuilder : MonoBehaviour
    {
        [SerializeField] List<RigLayer> m_RigLayers = new List<RigLayer>();
        public List<RigLayer> layers { get => m_RigLayers ??= new List<RigLayer>(); set => m_RigLayers = value; }
    }

    [System.Serializable]
    public struct TwoBoneIKConstraintData
    {
        [SerializeField] Transform m_Root, m_Mid, m_Tip, m_Target, m_Hint;
        [SerializeField] float m_TargetPositionWeight, m_TargetRotationWeight, m_HintWeight;
    }

    public class TwoBoneIKConstraint : MonoBehaviour
    {
        [SerializeField, Range(0f, 1f)] float m_Weight = 1f;
        [SerializeField] TwoBoneIKConstraintData m_Data;
        public float weight { get => m_Weight; set => m_Weight = Mathf.Clamp01(value); }
    }
}
