// Stand-in for the Windows Input Simulator: a keyboard device; no keys are sent here (FakeTV only calls it on Windows).
namespace WindowsInput
{
	public interface IKeyboardSimulator
	{
		IKeyboardSimulator KeyPress(Native.VirtualKeyCode keyCode);
	}

	public class KeyboardSimulator : IKeyboardSimulator
	{
		public IKeyboardSimulator KeyPress(Native.VirtualKeyCode keyCode) { return this; }
	}

	public class InputSimulator
	{
		public IKeyboardSimulator Keyboard { get; } = new KeyboardSimulator();
	}
}
