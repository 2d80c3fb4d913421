// Stand-in for Unity's UnityEngine.UI.Toggle.
namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
	}
}
