// Stand-in for the Windows Input Simulator's key codes (a few of Windows' virtual-key values).
namespace WindowsInput.Native
{
	public enum VirtualKeyCode
	{
		SHIFT = 0x10, CONTROL = 0x11, MENU = 0x12, SPACE = 0x20,
		F13 = 0x7C, F14 = 0x7D, F15 = 0x7E, SCROLL = 0x91
	}
}
