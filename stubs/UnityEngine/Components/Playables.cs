// Stand-in for Unity's UnityEngine.Playables namespace: the game only imports it; one enum keeps the namespace present.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
}
