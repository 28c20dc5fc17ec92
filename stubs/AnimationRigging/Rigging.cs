// Stand-in for Unity's Animation Rigging package (UnityEngine.Animations.Rigging): rig weights, rig layers and constraint data; no IK is solved.
using System.Collections.Generic;

namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour
    {
        [SerializeField, Range(0f, 1f)] float m_Weight = 1f;
        public float weight { get => m_Weight; set => m_Weight = Mathf.Clamp01(value); }
    }

    [System.Serializable]
    public class RigLayer
    {
        [SerializeField] Rig m_Rig;
        [SerializeField] bool m_Active = true;
        public RigLayer() : this(null) { }
        public RigLayer(Rig rig, bool active = true) { m_Rig = rig; m_Active = active; }
        public Rig rig => m_Rig;
        public bool active { get => m_Active; set => m_Active = value; }
        public string name => m_Rig != null ? m_Rig.name : "no-name";
    }

    public class RigBuilder : MonoBehaviour
    {
        [SerializeField] List<RigLayer> m_RigLayers = new List<RigLayer>();
        public List<RigLayer> layers { get => m_RigLayers ??= new List<RigLayer>(); set => m_RigLayers = value; }
        public bool Build() => true;
    }

    [System.Serializable]
    public struct TwoBoneIKConstraintData
    {
        [SerializeField] Transform m_Root, m_Mid, m_Tip, m_Target, m_Hint;
        [SerializeField] float m_TargetPositionWeight, m_TargetRotationWeight, m_HintWeight;
        public Transform root { get => m_Root; set => m_Root = value; }
        public Transform mid { get => m_Mid; set => m_Mid = value; }
        public Transform tip { get => m_Tip; set => m_Tip = value; }
        public Transform target { get => m_Target; set => m_Target = value; }
        public Transform hint { get => m_Hint; set => m_Hint = value; }
        public float targetPositionWeight { get => m_TargetPositionWeight; set => m_TargetPositionWeight = Mathf.Clamp01(value); }
        public float targetRotationWeight { get => m_TargetRotationWeight; set => m_TargetRotationWeight = Mathf.Clamp01(value); }
        public float hintWeight { get => m_HintWeight; set => m_HintWeight = Mathf.Clamp01(value); }
    }

    public class TwoBoneIKConstraint : MonoBehaviour
    {
        [SerializeField, Range(0f, 1f)] float m_Weight = 1f;
        [SerializeField] TwoBoneIKConstraintData m_Data;
        public float weight { get => m_Weight; set => m_Weight = Mathf.Clamp01(value); }
        public ref TwoBoneIKConstraintData data => ref m_Data;
    }
}
