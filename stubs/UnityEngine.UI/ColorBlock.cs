// Stand-in for Unity's UnityEngine.UI.ColorBlock: a selectable's colors for each state.
namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		/// <summary>
		/// Unity's ColorBlock exposes these as properties over private serialized fields.
		/// </summary>
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color selectedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = Color.white,
					highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
					pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
					selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
					disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
					colorMultiplier = 1f,
					fadeDuration = 0.1f
				};
			}
		}
	}
}
