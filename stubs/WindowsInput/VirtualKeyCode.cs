// Stand-in for the Windows Input Simulator's key codes (a few of Windows' virtual-key values).
namespace WindowsInput.Native
{
	public enum VirtualKeyCode
	{
	}
}
