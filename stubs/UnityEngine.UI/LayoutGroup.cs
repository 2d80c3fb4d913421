// Stand-in for Unity's UnityEngine.UI.LayoutGroup and VerticalLayoutGroup (children keep their sibling order; nothing is laid out).
namespace UnityEngine.UI
{
	public abstract class LayoutGroup : MonoBehaviour
	{
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
	}
}
