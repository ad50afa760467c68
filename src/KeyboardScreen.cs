using System.Runtime.InteropServices;

// Screen that waits until a keyboard key is pressed.
public sealed class KeyboardScreen : IScreen
{
	public readonly am<SDL2.SDL.bcd> Keyboard;

	public KeyboardScreen(am<SDL2.SDL.bcd> keyboard)
	{
		this.Keyboard = keyboard;
	}


	public bool IsFinished
	{
		get { return false; }
	}

	public void SetActive(bool _) { }
	public void OnLoad() { }


	// Check keyboard input and translate to action invokation.
	public void Update(float __)
	{
		if (Input.bia(SDL2.SDL.bcd.SDLK_ESCAPE))
			GameLogic.jdb.jfn();
		else
		{
			int keyCount;
			nint statePointer = SDL2.SDL.SDL_GetKeyboardState(out keyCount);
			byte[] keyStates = new byte[keyCount];
			Marshal.Copy(statePointer, keyStates, 0, keyCount);
			for (int scancode = 0; scancode < keyCount; ++scancode)
			{
				if (keyStates[scancode] > 0)
				{
					SoundPlayer.bpi(Assets.boa.mxq, 1f);

					am<SDL2.SDL.bcd> eventPool = Keyboard;
					SDL2.SDL.bcd pressed_key = SDL2.SDL.SDL_GetKeyFromScancode((SDL2.SDL.bcf)scancode);
					eventPool.bnk(pressed_key);

					GameLogic.jdb.jfn();
				}
			}
		}
	}
}
