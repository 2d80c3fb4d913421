// Stand-in for the Windows Input Simulator's key codes (no values: nothing here presses keys).
namespace WindowsInput.Native
{
	public enum VirtualKeyCode
	{
	}
}
