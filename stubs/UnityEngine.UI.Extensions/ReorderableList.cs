// Stand-in for the Unity UI Extensions ReorderableList: the list whose rows are made under Content.
namespace UnityEngine.UI.Extensions
{
	public class ReorderableList : MonoBehaviour
	{
		[SerializeField] RectTransform m_Content;

		// Where rows go: the RectTransform the scene set, else the list's own transform.
		public RectTransform Content
		{
			get { return m_Content != null ? m_Content : transform as RectTransform; }
			set { m_Content = value; }
		}
	}
}
