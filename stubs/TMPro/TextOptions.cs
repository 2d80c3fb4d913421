// Stand-in for TextMesh Pro's FontStyles and TextAlignmentOptions enums.
using System;

namespace TMPro
{
	[Flags]
	public enum FontStyles
	{
		Normal = 0, Italic = 2, Underline = 4
	}

	public enum TextAlignmentOptions
	{
		TopLeft = 257,
		Left = 513
	}
}
