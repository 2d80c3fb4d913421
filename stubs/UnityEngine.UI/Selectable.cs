// Stand-in for Unity's UnityEngine.UI.Selectable: the base of buttons, toggles and input fields.
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public bool interactable = true;
		[SerializeField] Image m_Image;

		// The Image that shows the state; the one on the same object unless the scene sets another.
		public Image image
		{
			get { return m_Image != null ? m_Image : GetComponent<Image>(); }
			set { m_Image = value; }
		}
	}
}
