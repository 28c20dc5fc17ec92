// Stand-in for Unity's Animator, RuntimeAnimatorController and Avatar (AnimationModule): parameters kept by name, SetFloat damping; no clips are evaluated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Avatar : Object { }

    public class Animator : Behaviour, IHostDescribable
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] Avatar m_Avatar;
        [SerializeField] float m_Speed = 1f;
        Dictionary<string, float> _floats, _velocities;
        Dictionary<string, bool> _bools;
        Dictionary<string, int> _ints;

        Dictionary<string, float> Floats => _floats ??= new Dictionary<string, float>();
        Dictionary<string, float> Velocities => _velocities ??= new Dictionary<string, float>();
        Dictionary<string, bool> Bools => _bools ??= new Dictionary<string, bool>();
        Dictionary<string, int> Ints => _ints ??= new Dictionary<string, int>();

        /// <summary>
        /// Any name works here: an unset one reads 0 and SetFloat adds it, where Unity warns that a
        /// parameter missing from the controller does not exist.
        /// </summary>
        public float GetFloat(string name) => Floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) { Floats[name] = value; Velocities[name] = 0f; }

        // Damped: moves the current value toward value with SmoothDamp over dampTime, one deltaTime step per call.
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            if (dampTime <= 0f) { SetFloat(name, value); return; }
            float vel = Velocities.TryGetValue(name, out var v) ? v : 0f;
            Floats[name] = Mathf.SmoothDamp(GetFloat(name), value, ref vel, dampTime, Mathf.Infinity, deltaTime);
            Velocities[name] = vel;
        }

        public string HostDescribe()
            => "animator" + string.Concat(Floats.Select(kv => $" {kv.Key}={kv.Value:0.###}")) + string.Concat(Bools.Select(kv => $" {kv.Key}={kv.Value}"))
               + string.Concat(Ints.Select(kv => $" {kv.Key}={kv.Value}"));
    }
}
