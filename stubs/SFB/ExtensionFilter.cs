// Stand-in for the Standalone File Browser's ExtensionFilter: a named list of file extensions.
namespace SFB
{
	public struct ExtensionFilter
	{
		public string Name;
		public string[] Extensions;

		public ExtensionFilter(string filterName, params string[] filterExtensions)
		{
			Name = filterName;
			Extensions = filterExtensions;
		}
	}
}
