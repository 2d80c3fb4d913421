// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI: a UI text (kept, not drawn).
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		public string text = "";
		public FontStyles fontStyle = FontStyles.Normal;
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
