// Stand-in for the Unity UI Extensions ReorderableListElement: a row of a ReorderableList.
namespace UnityEngine.UI.Extensions
{
	public class ReorderableListElement : MonoBehaviour
	{
		public bool IsGrabbable = true;
	}
}
