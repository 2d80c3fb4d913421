// Stand-in for Unity's UnityEngine.Events.UnityAction delegates (the engine is not here).
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
