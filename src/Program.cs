/*
 * Checks the command-line arguments, runs the regression checks and points the solutions folder
 * and the save file at the data folder. It then opens a resizable 1280x720 SDL window and builds
 * GameLogic on it. Each command queues a starting screen, shows the pause menu, or bakes colour
 * lookup tables. game.Run then drives the frames, and the window and SDL are released only after
 * it returns.
 */
using System;
using System.IO;
using SDL2;

/// <summary>
/// The start: opens the window, creates the game on its save file and runs the screen the
/// command names.
/// </summary>
public static class Program
{
    private const string Usage = "usage: Exa pause | keys | vignette ID | terminal ID [CONVERSATION] | gif PUZZLE | bake";

    public static int Main(string[] args)
    {
        string command = args.Length > 0 ? args[0] : string.Empty;
        // Commands that need only their own word get 1, those that need an ID get 2, and unknown
        // ones get -1. For example, "gif" alone has 1 argument, fewer than 2, so the usage is
        // printed and 1 returned.
        int needed = command == "pause" || command == "keys" || command == "bake" ? 1 : command == "vignette" || command == "terminal" || command == "gif" ? 2 : -1;
        if (needed < 0 || args.Length < needed)
        {
            Console.Error.WriteLine(Usage);
            return 1;
        }

        RegressionChecks.RunAllChecks();
        // EXA_DATA, when set, replaces the per-user local application data folder; both the
        // solutions and save.cfg live under this folder.
        string dataFolder = Environment.GetEnvironmentVariable("EXA_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Exa");
        SolutionManager.Folder = Path.Combine(dataFolder, "solutions");
        SDL.SDL_Init(SDL.SDL_INIT_VIDEO);
        IntPtr handle = SDL.SDL_CreateWindow(AppInfo.Name, SDL.SDL_WINDOWPOS_CENTERED, SDL.SDL_WINDOWPOS_CENTERED, 1280, 720, SDL.SDL_WindowFlags.SDL_WINDOW_SHOWN | SDL.SDL_WindowFlags.SDL_WINDOW_RESIZABLE);
        var game = new GameLogic(new WindowState(handle, IntPtr.Zero), new SaveData(Path.Combine(dataFolder, "save.cfg")));
        // Every key the capture reports is printed to standard output by its SDL name.
        game.KeyCapture.Listeners += key => Console.WriteLine(SDL.SDL_GetKeyName(key));

        switch (command)
        {
            case "pause":
                game.DisplayPauseMenu();
                break;
            case "keys":
                game.EnqueueScreen(new KeyboardScreen(game.KeyCapture));
                break;
            case "vignette":
                game.EnqueueScreen(new VignetteScreen(args[1]));
                break;
            case "terminal":
                var terminalPosition = Ember2CutsceneScreen.defaultBasePosition;
                // A third argument picks a conversation and must parse as an integer; without it,
                // the campaign's terminal menu opens instead.
                if (args.Length > 2)
                {
                    game.EnqueueScreen(new Ember2CutsceneScreen(args[1], int.Parse(args[2]), terminalPosition, true, false, EmptyHolder.None));
                }
                else
                {
                    // GetValue throws InvalidStateException when no campaign matches the ID.
                    game.EnqueueScreen(new TerminalMenuScreen(CampaignLookup.Find(args[1]).GetValue(), terminalPosition));
                }
                break;
            case "gif":
                game.EnqueueScreen(new GifRecorderScreen(SolutionManager.Get(int.Parse(args[1])), 0));
                break;
            case "bake":
                // Baking does not return early: game.Run still runs afterwards, with no screen
                // queued here.
                GifRecorderScreen.BakeColorLookupTables();
                break;
        }

        game.Run();
        SDL.SDL_DestroyWindow(handle);
        SDL.SDL_Quit();
        return 0;
    }
}
