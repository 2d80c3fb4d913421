// Stand-in for Unity's UnityEngine.UI.Graphic: something drawn on a canvas, with a color (nothing is drawn here).
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}
}
