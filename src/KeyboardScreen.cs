/*
 * Screen that, on each update, leaves on Escape, or on any pressed key after playing a click and
 * raising that key's keycode on the Keyboard pool.
 */
using System.Runtime.InteropServices;

// Screen that waits until a keyboard key is pressed.
public sealed class KeyboardScreen : IScreen
{
	public readonly EventPool<SDL2.SDL.SDL_Keycode> Keyboard;

	public KeyboardScreen(EventPool<SDL2.SDL.SDL_Keycode> keyboard)
	{
		this.Keyboard = keyboard;
	}


	public bool IsFinished
	{
		// Never finishes by itself; leaving happens through ChangeScreen in Update.
		get { return false; }
	}

	public void SetActive(bool _) { }
	public void OnLoad() { }


	// Check keyboard input and translate to action invokation.
	public void Update(float __)
	{
		if (Input.IsKeyPressed(SDL2.SDL.SDL_Keycode.SDLK_ESCAPE))
			GameLogic.Current.ChangeScreen(Transitions.Out, Transitions.In);
		else
		{
			int keyCount;
			nint statePointer = SDL2.SDL.SDL_GetKeyboardState(out keyCount);
			byte[] keyStates = new byte[keyCount];
			// Copies SDL's per-scancode state into a managed array for scanning.
			Marshal.Copy(statePointer, keyStates, 0, keyCount);
			for (int scancode = 0; scancode < keyCount; ++scancode)
			{
				// Only the lowest-numbered pressed scancode is handled, and the break stops after
				// one screen change.
				if (keyStates[scancode] > 0)
				{
					SoundPlayer.Play(Assets.Sounds.Click, 1f);

					SDL2.SDL.SDL_Keycode pressedKey = SDL2.SDL.SDL_GetKeyFromScancode((SDL2.SDL.SDL_Scancode)scancode);
					Keyboard.Raise(pressedKey);

					GameLogic.Current.ChangeScreen(Transitions.Out, Transitions.In);
					break;
				}
			}
		}
	}
}
