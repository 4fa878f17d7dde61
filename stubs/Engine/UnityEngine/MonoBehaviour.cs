// Stand-in for UnityEngine.MonoBehaviour (Unity engine, not available here): the base of the game's scripts.
namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
    }
}
