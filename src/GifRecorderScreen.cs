/*
 * Records one run of a solution into an animated GIF and shows the recording in a window while it
 * runs. The constructor names and opens the GIF file, numbers the solution's exas and builds the
 * simulation. After that, each Draw call is one recorded frame of a fixed 1/30 s. Draw advances
 * the simulation through AnimateSimulation (skipped on the first call), renders the network
 * through DrawSimulation and DetachedDrawSimulation into a half-size canvas, then composes a
 * downscaled copy with the statistics onto the GIF background and appends it until
 * IsSimulationFinished. The animation sets and the step-timing fields are shared by the stepping
 * and drawing code; the drawing code removes finished animations and sets finished exas back to
 * Idle. Close aborts an unfinished file and returns to the editor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SDL2;

/// <summary>
/// A screen that records a sample run of a given solution, and saves the result as an animated .gif file.
/// </summary>
public sealed class GifRecorderScreen : IScreen
{
	/// <summary>
	/// The frame rate of the recording.
	/// </summary>
	static readonly float TicksPerSecondRecording = 30f;

	/// <summary>
	/// The tick rate of the simulation when recording.
	/// </summary>
	static readonly float TicksPerSecondPlayback = 11f;

	/// <summary>
	/// The time, in seconds, that an exa highlight takes to fade out.
	/// </summary>
	static readonly float HighlightFadeSeconds = 0.3f;

	/// <summary>
	/// The canvas the simulation is drawn to.
	/// </summary>
	private Canvas _frameTarget;

	/// <summary>
	/// The canvas holding the scaled-down simulation.
	/// </summary>
	private Canvas _downscaledTarget;

	/// <summary>
	/// The canvas holding the full gif frame.
	/// </summary>
	private Canvas _gifFrameTarget;

	/// <summary>
	/// The gif file being written.
	/// </summary>
	private GifMovie _gifMovie;

	/// <summary>
	/// True if the recording has finished.
	/// </summary>
	private bool _isFinished;

	/// <summary>
	/// The order of the specific simulation for which we're recording gifs.
	/// </summary>
	private int _simulationOrder;

	/// <summary>
	/// The values shown when the puzzle has no scored statistics.
	/// </summary>
	public int FallbackCycles;

	/// <summary>
	/// Shown in the middle column in place of the size statistic for puzzles that are not Normal;
	/// nothing in this class assigns it, so it reads 0 unless it is set from outside.
	/// </summary>
	public int FallbackSize;

	/// <summary>
	/// Shown in the right column in place of the activity statistic for puzzles that are not
	/// Normal; like FallbackSize, it is never assigned here.
	/// </summary>
	public int FallbackActivity;

	/// <summary>
	/// The solution for which we're recording gifs.
	/// </summary>
	public readonly Solution SolutionData;

	/// <summary>
	/// The simulation.
	/// </summary>
	private Sim _sim;

	/// <summary>
	/// The frame.
	/// </summary>
	private long _frame;

	/// <summary>
	/// The remainder of frame.
	/// </summary>
	private float _frameRemainder;

	/// <summary>
	/// The elapsed time at the last simulation step.
	/// </summary>
	private float _lastStepTime;

	/// <summary>
	/// The elapsed time.
	/// </summary>
	private float _elapsedTime;

	/// <summary>
	/// The area that should be recorded.
	/// </summary>
	private readonly Bounds2 _bounds;

	/// <summary>
	/// True if we haven't started recording yet.
	/// </summary>
	private bool _isPlaybackFirstFrame = true;

	/// <summary>
	/// The accumulated simulation steps still to run.
	/// </summary>
	private float _speed = 1f;

	/// <summary>
	/// The result of the last simulation step.
	/// </summary>
	private StepResult _result = new StepResult();

	/// <summary>
	/// The storage for the standalone animations that play over the simulation.
	/// </summary>
	public HashSet<StandaloneAnimation> StandaloneAnimations = new HashSet<StandaloneAnimation>();

	/// <summary>
	/// The storage for the movement animations causing entities to move.
	/// </summary>
	public HashSet<MoveAnimation> MoveAnimations = new HashSet<MoveAnimation>();

	/// <summary>
	/// The storage for the message animations causing messages to appear above files.
	/// </summary>
	public HashSet<MessageAnimation> MessageAnimations = new HashSet<MessageAnimation>();

	/// <summary>
	/// The cached sim target canvas.
	/// </summary>
	private Canvas _tintTarget = new Canvas();

	/// <summary>
	/// Constructs a new GifRecorderScreen.
	/// </summary>
	public GifRecorderScreen(Solution solution, int order)
	{
		SolutionData = solution;
		_simulationOrder = order;
		// The recorded area is a fixed region of simulation space; its size drives the tint
		// canvas, the frame canvas and the projection used in Draw.
		_bounds = Bounds2.WithSize(1112f, 758f, 2594f, 1474f);
		_tintTarget.Size = _bounds.Size.FlooredToInt();

		// Half the recorded area, floored per axis: an area of 2594 x 1474 gives a 1297 x 737
		// canvas. Draw renders at this size and then shrinks it again to the 758 x 431 screenshot.
		_frameTarget = new Canvas(_bounds.Size.FlooredToInt() / 2);
		_downscaledTarget = new Canvas(new Index2(758, 431));
		_gifFrameTarget = new Canvas(Assets.Textures.Interface.GifBackground.PixelSize);

		// Create a new gif movie file.
		string puzzleName = Puzzles.Get(solution.GetPuzzleId()).Name.ToString();
		// Each Replace removes the substring wherever it occurs, not only at the start, before the
		// name goes into the file name.
		puzzleName = puzzleName.Replace("puzzle_", string.Empty).Replace("p_", string.Empty).Replace("largecircuit", string.Empty);
		string fileName;
		// Only Normal puzzles put cycles, size and activity into the file name; other types get
		// only the user name, the puzzle name and the timestamp.
		if (Puzzles.Get(solution.GetPuzzleId()).Type == PuzzleType.Normal)
		{
			fileName = string.Format("civilinspect '{0}' '{1}' ({2}~{3}~{4}~{5}).gif", AppInfo.Username, puzzleName, DateTime.Now.ToString("yyyy-MM-d HH-mm-ss"), solution.Statistics[ScoreMetric.Cycles], solution.Statistics[ScoreMetric.Size], solution.Statistics[ScoreMetric.Activity]);
		}
		else
		{
			fileName = string.Format("civilinspect '{0}' '{1}' ({2}).gif", AppInfo.Username, puzzleName, DateTime.Now.ToString("yyyy-MM-d HH-mm-ss"));
		}
		// Every character the platform rejects in file names becomes a space, so such characters
		// from the user name or puzzle name never reach the path.
		foreach (char c in Path.GetInvalidFileNameChars())
		{
			fileName = fileName.Replace(c, ' ');
		}
		// A setting that is empty after trimming, or that names a folder that does not exist,
		// falls back to the desktop folder.
		string directory = GameLogic.Current.Settings.GifDirectory.GetValue().Trim();
		if (!Directory.Exists(directory))
		{
			directory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		}

		string fullPath = Path.Combine(directory, fileName);
		// The puzzle's slot count is passed along with the path. The first frame delay is 1000 /
		// 30, which truncates to 33 ms.
		_gifMovie = new GifMovie(fullPath, Puzzles.Get(SolutionData.GetPuzzleId()).SimulationSlots);
		_gifMovie.SetDelay((int)(1000f / TicksPerSecondRecording));

		// Create a new simulation.
		var results = new Dictionary<Team, IEnumerable<SolutionExa>>();
		// This first simulation exists only so that CreateRecordedSimulation can read the red
		// process capacity and CurrentTeam can read the puzzle type. CreateRecordedSimulation then
		// replaces it with the recorded simulation.
		_sim = Sim.Create(Puzzles.Get(solution.GetPuzzleId()), 0, Team.Red, results);
		// Exas are numbered consecutively in list order before CreateRecordedSimulation builds the
		// simulation from them; three exas get FirstExaId, FirstExaId + 1 and FirstExaId + 2.
		int exaId = Solution.Numbering.FirstExaId;
		foreach (SolutionExa exa in solution.Exas)
		{
			exa.AssignId(exaId);
			exaId++;
		}

		// Replaces _sim, so from here on the simulation runs with _simulationOrder and, for Battle
		// puzzles, with both teams' exas.
		CreateRecordedSimulation();
	}

	/// <inheritdoc />
	public void OnFocusChanged(bool focused)
	{
	}

	/// <inheritdoc />
	public void OnExit()
	{
	}

	/// <inheritdoc />
	bool IScreen.IsComplete()
	{
		// Never reports completion; the screen is left through Close.
		return false;
	}

	/// <inheritdoc />
	public void Draw(float delta)
	{
		// The real frame time is ignored. Every call advances exactly one GIF frame of 1/30 s, so
		// the recording keeps the same pace however slowly frames render.
		delta = 1f / TicksPerSecondRecording;
		Puzzle puzzle = Puzzles.Get(SolutionData.GetPuzzleId());

		// Combines a translation by -_bounds.Min with a projection of the bounds size, so the
		// recorded area fills the frame canvas.
		var transform = Matrix4.CreateProjection(_bounds.Size, Renderer.IsFlipped()) * Matrix4.CreateTranslation(-_bounds.Min);
		using (RenderStack.Push(_frameTarget.GetTarget(), transform, Matrix4.Identity()))
		{
			RenderStack.Clear(Color.Black);
			// The first call draws the initial state without stepping, so the GIF opens on the
			// network before any exa has moved.
			if (_isPlaybackFirstFrame)
			{
				_isPlaybackFirstFrame = false;
			}
			else
			{
				AnimateSimulation(delta);
			}

			DrawSimulation(delta);
		}

		transform = Matrix4.CreateProjection(_downscaledTarget.Size.ToVector2(), Renderer.IsFlipped());
		using (RenderStack.Push(_downscaledTarget.GetTarget(), transform, Matrix4.Identity()))
		{
			// Draw the scaled-down simulation.
			RenderStack.Clear(Color.Transparent);
			// The downscale shader is set for this one draw only and the default is restored at
			// once, because the shader state is shared with all later drawing.
			SceneRenderer.State().Shader = Assets.Shaders.Downscale;
			SceneRenderer.DrawScaled(_frameTarget.GetTarget().Texture, Color.White, Vector2.Zero, _downscaledTarget.Size.ToVector2());
			SceneRenderer.State().Shader = SceneRenderer.State().DefaultShader;
		}

		transform = Matrix4.CreateProjection(_gifFrameTarget.Size.ToVector2(), !Renderer.IsFlipped());
		using (RenderStack.Push(_gifFrameTarget.GetTarget(), transform, Matrix4.Identity()))
		{
			RenderStack.Clear(Color.Transparent);

			// Draw the background.
			SceneRenderer.Draw(Assets.Textures.Interface.GifBackground, Vector2.Zero);

			// Draw the screenshot.
			SceneRenderer.DrawTextureColored(_downscaledTarget.GetTarget().Texture, Color.White, new Vector2(22f, 107f));
			// The puzzle heading is centered at (400, 82) and limited to 700 units wide.
			DrawLabel(TextFormatter.Normalize(Utility.PrintWrap("«" + string.Format("{0}~{1}", puzzle.Name, puzzle.Description))), new Vector2(400f, 82f), Assets.Fonts.BitFont, Color.FromHex(0x6F6C7A), TextAlignment.Center, 700f);

			// Draw the reference amounts.
			bool isSimulationScored = puzzle.Type == PuzzleType.Normal;
			// Puzzles that are not Normal show step, second-metric and operation captions with the
			// Fallback fields, instead of the solution's cycles, size and activity.
			string cycles = (string)(isSimulationScored ? ScoreManager.ScoreLabel : LocalizationFactory.Make("STEPS", string.Empty));
			string size = (string)(isSimulationScored ? ScoreManager.BestLabel : LocalizationFactory.Make(StringLookup.Get(-1969046946), string.Empty));
			string activity = (string)(isSimulationScored ? ScoreManager.PlaceholderText : LocalizationFactory.Make("OPERATIONS", string.Empty));
			int cyclesResult = isSimulationScored ? SolutionData.Statistics[ScoreMetric.Cycles] : FallbackCycles;
			int sizeResult = isSimulationScored ? SolutionData.Statistics[ScoreMetric.Size] : FallbackSize;
			int activityResult = isSimulationScored ? SolutionData.Statistics[ScoreMetric.Activity] : FallbackActivity;

			// Captions and values sit in three columns 250 units apart: captions at X 83, 333 and
			// 583, values at X 208, 459 and 709.
			DrawLabel(Utility.UcFirst(cycles).ToUpper(), new Vector2(83f, 28f), Assets.Fonts.BitFont, Color.FromHex(0x7E7C89));
			DrawLabel(Utility.UcFirst(size).ToUpper(), new Vector2(333f, 28f), Assets.Fonts.BitFont, Color.FromHex(0x7E7C89));
			DrawLabel(Utility.UcFirst(activity).ToUpper(), new Vector2(583f, 28f), Assets.Fonts.BitFont, Color.FromHex(0x7E7C89));

			DrawLabel(cyclesResult.ToString(), new Vector2(208f, 29f), Assets.Fonts.Numeral, TextTiming.HighlightColor);
			DrawLabel(sizeResult.ToString(), new Vector2(459f, 29f), Assets.Fonts.Numeral, TextTiming.HighlightColor);
			DrawLabel(activityResult.ToString(), new Vector2(709f, 29f), Assets.Fonts.Numeral, TextTiming.HighlightColor);
		}

		// Once _isFinished is set, no more frames are appended, but Draw keeps drawing the window
		// until the user closes it.
		if (!_isFinished)
		{
			// The finish check comes before ReadPixels, so the frame showing the end state is
			// still appended. The delay switches to 1000 / 11, truncated to 90 ms, before that
			// frame is added.
			if (IsSimulationFinished())
			{
				_isFinished = true;
				_gifMovie.SetDelay((int)(1000f / TicksPerSecondPlayback));
			}

			PixelImage content = Renderer.ReadPixels(_gifFrameTarget.GetTarget().Texture);
			_gifMovie.AddFrame(content);

			// Write the file once the last frame is in.
			if (_isFinished)
			{
				// Finish runs once, right after the last AddFrame; Close then skips Abort because
				// _isFinished is true.
				_gifMovie.Finish();
			}
		}

		// Draw the recording window.
		Texture gifTexture = Assets.Textures.Screens.GifFrame;
		// The window is centered on the screen, and every later position in Draw is an offset from
		// its corner.
		Vector2 gifPosition = Input.ScreenBounds().GetPositionForCentering(gifTexture.Size);
		SceneRenderer.Draw(gifTexture, gifPosition);
		DrawLabel(TextFormatter.Normalize(Utility.PrintWrap("«" + string.Format("{0}~{1}", puzzle.Name, puzzle.Description))), gifPosition + new Vector2(795f, 1160f), Assets.Fonts.Medium, TextTiming.HeadlineColor);
		DrawLabel(LocalizationFactory.Make(StringLookup.Get(-1969092839), string.Empty).GetText(), gifPosition + new Vector2(795f, 1203f), Assets.Fonts.Small, PuzzleCompletionScreen.TextColor);

		// Draw the button.
		var buttonExit = _isFinished ? LocalizationFactory.Make(StringLookup.Get(-1969092816), string.Empty) : LocalizationFactory.Make(StringLookup.Get(-1969092803), string.Empty);
		// The caption changes when recording ends. Clicking the button or pressing Escape closes
		// the screen in both states, and the file is aborted if recording is still running.
		if (UiButton.Create(buttonExit, gifPosition + new Vector2(558f, 79f), new Vector2(476f, 80f), false).WasClicked(true, true) || Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_ESCAPE))
		{
			Close();
		}

		// Draw the target canvas.
		SceneRenderer.DrawScaled(_frameTarget.GetTarget().Texture, Color.White, gifPosition + new Vector2(86f, 280f), _bounds.Size * 0.5467f);

		// While recording, the headline formats a localized pattern with _simulationOrder + 1, so
		// order 0 shows as 1.
		string headlineText = _isFinished ? LocalizationFactory.Make(StringLookup.Get(-1969092721), string.Empty).GetText() : string.Format(LocalizationFactory.Make(StringLookup.Get(-1969092671), string.Empty).GetText(), _simulationOrder + 1);
		DrawLabel(headlineText, gifPosition + new Vector2(794f, 214f), Assets.Fonts.Subheader, TextTiming.HeadlineColor);
	}

	/// <summary>
	/// True if the recording should stop.
	/// </summary>
	private bool IsSimulationFinished()
	{
		// Normal puzzles keep recording while time remains and anything is still active or
		// animating. Once either condition fails, and for every other puzzle type, the run ends
		// only if the simulation is over or the scenario is won. For example, a Normal run that is
		// idle but neither over nor won keeps going.
		if (Puzzles.Get(SolutionData.GetPuzzleId()).Type == PuzzleType.Normal && !_sim.IsTimeUp && !IsSimulationIdle())
		{
			return false;
		}

		return _sim.IsOver() || _sim.GetScenario().IsWon();
	}

	/// <summary>
	/// True if no animation is playing and every exa is idle.
	/// </summary>
	private bool IsSimulationIdle()
	{
		// Pending message or standalone animations count as activity, so the run is not idle until
		// DetachedDrawSimulation has played them out and removed them.
		if (MessageAnimations.Count == 0 && StandaloneAnimations.Count == 0)
		{
			// With no exas at all, All returns true, so an empty network with no animations counts
			// as idle.
			return _sim.Entities.OfType<SimExa>().All(exa => exa.State == ExaState.Idle);
		}

		return false;
	}

	/// <summary>
	/// Animates the simulation.
	/// </summary>
	/// <param name="delta">The time, in seconds, since the last frame.</param>
	private void AnimateSimulation(float delta)
	{
		// Budgets 11 steps per second of recording: each 1/30 s frame adds 11/30, about 0.367.
		// Starting from 1.0, the first animated frame steps (1.367 to 0.367), the next step comes
		// at 1.1 two frames later, then at 1.2 three frames after that, which averages about one
		// step per 2.7 frames.
		_speed += delta * TicksPerSecondPlayback;
		// Drawing time advances one frame per call whether or not a step runs, so stepFrame
		// measures how long ago the last visible step happened.
		_elapsedTime += 1f / TicksPerSecondRecording;

		while (_speed >= 1f)
		{
			// No steps run while the run is finished, while any exa is crashing or while the
			// scenario asks for a pause. Resetting _speed to 1 makes the first frame after the
			// hold step at once.
			if (IsSimulationFinished() || _sim.Entities.OfType<SimExa>().Any(exa => exa.State == ExaState.Crashing) || _sim.GetScenario().PauseRequested)
			{
				// Stop animating the simulation.
				_sim.GetScenario().PauseRequested = false;
				_speed = 1f;
				return;
			}

			// Replaces the previous result; DetachedDrawSimulation draws action effects only for
			// this latest step.
			_result = _sim.Step();

			// Don't decrease speed while the simulation is empty.
			if (!IsSimulationIdle())
			{
				// Steps that leave everything idle cost nothing, so within one frame the loop
				// keeps stepping until a step produces visible activity or a stop condition holds.
				_speed--;
				// Visible steps reset this mark. Every "stepFrame" below is floor((_elapsedTime -
				// _lastStepTime) * 30), the number of recorded frames since the last visible
				// step. For example, 3 frames later gives 0.1 s and a stepFrame of 3.
				_lastStepTime = _elapsedTime;
			}

			// Each action with a target gets a one-shot impact animation, offset by (-6, -10) from
			// the target's tile center, with FramesToSkip 3 holding its first frame longer.
			foreach (ExaAction command in _result.Actions)
			{
				if (command.Target.HasValue())
				{
					StandaloneAnimations.Add(new StandaloneAnimation
					{
						Frames = ExaSprites.GetImpactAnimation(command.Exa, CurrentTeam()),
						Start = PositionToScreenSpace(command.Target.GetValue().GetPosition()) + new Vector2(-6f, -10f),
						Loop = false,
						FramesToSkip = 3,
					});
				}
			}

			// Every exa left in Moving state by this step gets a trail: a polyline of tile indexes
			// from its previous position to its current one.
			foreach (SimExa exa in _sim.Entities.OfType<SimExa>())
			{
				// If the exa just started walking, add a movement animation.
				if (exa.State == ExaState.Moving)
				{
					var indexes = new List<Index2>();
					// A move over a link bends through the link's row or column. For a horizontal
					// link (Right, Left, or None on the horizontal axis), the path goes to
					// IndexA's Y at the old X, along that row to the new X, and then into the new
					// position.
					if (exa.Link.HasValue())
					{
						Index2 destination = exa.Link.GetValue().IndexA;
						LinkDirection orientation = exa.Link.GetValue().Direction;
						Axis axis = exa.Link.GetValue().Axis;
						indexes.Add(exa.GetPreviousPosition());
						if (orientation == LinkDirection.Right || orientation == LinkDirection.Left || (orientation == LinkDirection.None && axis == Axis.Horizontal))
						{
							indexes.Add(new Index2(exa.GetPreviousPosition().X, destination.Y));
							indexes.Add(new Index2(exa.GetPosition().X, destination.Y));
						}
						else
						{
							indexes.Add(new Index2(destination.X, exa.GetPreviousPosition().Y));
							indexes.Add(new Index2(destination.X, exa.GetPosition().Y));
						}

						indexes.Add(exa.GetPosition());
					}
					else
					{
						// Without a link the path turns once: along Y at the old X, then into the
						// new position.
						indexes.Add(exa.GetPreviousPosition());
						indexes.Add(new Index2(exa.GetPreviousPosition().X, exa.GetPosition().Y));
						indexes.Add(exa.GetPosition());
					}

					// Drops consecutive duplicate points, walking backwards so RemoveAt never
					// shifts entries that are still to be checked. Previous (2, 3) and current (2,
					// 5) give [(2, 3), (2, 5), (2, 5)], which becomes [(2, 3), (2, 5)]. A move
					// that stays put shrinks to one point, which draws no segments.
					for (int i = indexes.Count - 2; i >= 0; i--)
					{
						if (indexes[i] == indexes[i + 1])
						{
							indexes.RemoveAt(i);
						}
					}

					MoveAnimations.Add(new MoveAnimation
					{
						Indexes = indexes.ToArray(),
					});
				}
			}

			// Move standalone animations to ours.
			Utility.ForEach(_sim.StandaloneAnimations, animation => StandaloneAnimations.Add(animation));
			// The simulation's lists are emptied after the copy, so the same animations are not
			// added again on the next step.
			_sim.StandaloneAnimations.Clear();

			// Add all message animations (making sure not to add duplicates).
			Utility.ForEach(_sim.MessageAnimations, message =>
			{
				// A newer message between the same two tile indexes replaces the older one, so the
				// two are not drawn together.
				MessageAnimations.RemoveWhere(x => x.FromIndex == message.FromIndex && x.ToIndex == message.ToIndex);
				MessageAnimations.Add(message);
			});
			_sim.MessageAnimations.Clear();
		}
	}

	/// <summary>
	/// Draws the simulation.
	/// </summary>
	/// <param name="delta">The time, in seconds, since the last frame.</param>
	private void DrawSimulation(float delta)
	{
		// Starts from every entity that is not destroyed, then removes those inside a visible
		// host. The remaining entities are drawn as separate depth-sorted drawables in
		// DetachedDrawSimulation.
		var hiddenEntities = new List<EntityID>();
		foreach (SimEntity entity in _sim.Entities)
		{
			if (!_sim.IsDestroyed(entity.GetId()))
			{
				hiddenEntities.Add(entity.GetId());
			}
		}

		foreach (SimHost host in _sim.Hosts)
		{
			if (host.IsVisible(false))
			{
				foreach (SimEntity entity in host.GetEntities())
				{
					hiddenEntities.Remove(entity.GetId());
				}
			}
		}

		DetachedDrawSimulation(delta, hiddenEntities);
	}

	/// <summary>
	/// Draws the network, its entities and the running animations.
	/// </summary>
	/// <param name="delta">The time, in seconds, since the last frame.</param>
	/// <param name="hiddenEntities">The entities that are drawn outside of a visible host.</param>
	private void DetachedDrawSimulation(float delta, List<EntityID> hiddenEntities)
	{
		Puzzle puzzle = Puzzles.Get(SolutionData.GetPuzzleId());
		// Counts whole 1/30 s frames for looping sprites. The comparison is strict, so a remainder
		// exactly equal to 1/30 waits for the next call; with Draw's fixed delta this advances
		// about once per call.
		_frameRemainder += delta;
		while (_frameRemainder > 1f / 30f)
		{
			_frame++;
			_frameRemainder -= 1f / 30f;
		}

		// Draw the special backgrounds.
		foreach (var background in _sim.SpecialBackgrounds)
		{
			// Special backgrounds are drawn in two passes split by IsBackLayer: back-layer ones
			// here under everything, the rest after the links.
			if (background.IsBackLayer)
			{
				SceneRenderer.DrawWithModes(background.Texture, background.Color, _bounds.BottomLeft + background.Position + background.Texture.Offset, BlendMode.Normal, background.Sampler);
			}
		}

		// Draw the labels.
		foreach (Tuple<string, Color, Vector2, Matrix4> label in _sim.Labels)
		{
			DrawTransformedLabel(label.Item1.ToString(), _bounds.BottomLeft + label.Item3, Assets.Fonts.PixelSmall12, label.Item2, label.Item4);
		}

		// The scenario updates once per drawn frame at the playback tick rate. Its background,
		// foreground and overlay draws further down are skipped under the same flag.
		if (!AppInfo.BlueprintsEvolution)
		{
			_sim.GetScenario().Update(TicksPerSecondPlayback, delta, false);
		}

		// Draw the tinted team backgrounds.
		if (puzzle.BackgroundTint.A > 0f)
		{
			// The tinted layer is drawn into _tintTarget, which the constructor sized to the
			// bounds, and the target is cleared first so the previous frame does not remain.
			// Parameters.Y is 1 during that pass and is reset to 0 before anything else draws.
			RenderTarget target = _tintTarget.GetTarget();
			Renderer.ClearTarget(target, Color.Transparent);
			using (RenderStack.Push(target))
			{
				SceneRenderer.State().Parameters.Y = 1f;
				DrawSimulationTeamBackgrounds(true);
				SceneRenderer.State().Parameters.Y = 0f;
			}

			// The whole tinted canvas is composited once with the puzzle tint at the bounds'
			// bottom-left, which undoes the BottomLeft subtraction made for the front layer in
			// DrawSimulationTeamBackgrounds.
			SceneRenderer.DrawTextureColored(target.Texture, puzzle.BackgroundTint, _bounds.BottomLeft);
		}

		// The in-place pass draws every host background again and adds the parts the tinted pass
		// leaves out, such as the timer, opponent notices and tile highlights.
		DrawSimulationTeamBackgrounds(false);

		// Draw the work areas.
		foreach (SimHost host in _sim.Hosts)
		{
			// With BlueprintsEvolution set, the loop exits on its first host, so no host textures
			// or titles are drawn; the station, link, register and entity loops below do the same.
			if (AppInfo.BlueprintsEvolution)
			{
				break;
			}

			if (host.IsVisible(false))
			{
				SceneRenderer.Draw(host.Texture, InternalPositionToScreenSpace(host.Bounds.Start) + host.TextureOffset);

				// Draw the host's title.
				Vector2 position = (InternalPositionToScreenSpace(host.Bounds.Start) + InternalPositionToScreenSpace(host.Bounds.End)) / 2 + (host.IsFlipped ? new Vector2(100f, -3f) : new Vector2(81f, -5f));
				Matrix4 rotation = host.IsFlipped ? EditorScreen.ViewDown : EditorScreen.ViewRight;
				DrawTransformedLabel(host.Title.GetText(), position, Assets.Fonts.Small, Color.White, rotation);
			}
		}

		// Draw the stations and host labels.
		var occupied = new HashSet<Index2>();
		// A nonzero Layout turns on the grid. Every host tile and both ends of every link are then
		// marked occupied, so stations are not placed over them.
		bool hasGrid = puzzle.Layout != 0;
		if (hasGrid)
		{
			foreach (SimHost host in _sim.Hosts)
			{
				foreach (Index2 index in host.Bounds.Indexes)
				{
					occupied.Add(index);
				}

				foreach (SimHostLink link in host.Links)
				{
					occupied.Add(link.IndexA);
					occupied.Add(link.IndexB);
				}
			}
		}

		// Hosts with a larger Start.X + Start.Y are handled first, so they claim station tiles
		// before hosts nearer the origin.
		foreach (SimHost host in _sim.Hosts.OrderByDescending(x => x.Bounds.Start.X + x.Bounds.Start.Y))
		{
			if (AppInfo.BlueprintsEvolution)
			{
				break;
			}

			bool isOwnProcess = _sim.Teams.Any(pair => pair.Key == CurrentTeam() && pair.Value.Process == host);
			bool isOpponentProcess = _sim.Teams.Any(pair => pair.Key != CurrentTeam() && pair.Value.Process == host);
			// Grid hosts that are not the own process get a station on the first of the four sides
			// that fits; other hosts with a LabelSide get a plain label instead.
			if (hasGrid && !isOwnProcess)
			{
				// Sides are tried in the fixed order 0 to 3, two stepping along X and two along Y;
				// each side describes a 3-tile strip by a start index and a step.
				for (int side = 0; side < 4; side++)
				{
					Index2 start = Index2.Zero;
					Index2 change = Index2.Zero;
					Texture texture = Assets.Textures.Missing;
					Vector2 offset = Vector2.Zero;
					SamplerState rotation = SamplerState.None;
					Vector2 textOffset = Vector2.Zero;
					TextAlignment alignment = TextAlignment.Left;
					Matrix4 textTransform = Matrix4.Identity();
					switch (side)
					{
						case 0:
							start = host.Bounds.Start + new Index2(0, -1);
							change = new Index2(1, 0);
							texture = Assets.Textures.Network.Grid.StationLong;
							offset = InternalPositionToScreenSpace(start).Rounded() + new Vector2(-6f, 6f);
							textOffset = new Vector2(65f, 20f);
							alignment = TextAlignment.Left;
							textTransform = EditorScreen.ViewDown;
							break;
						case 1:
							start = new Index2(host.Bounds.Start.X, host.Bounds.End.Y);
							change = new Index2(1, 0);
							texture = Assets.Textures.Network.Grid.StationShort;
							offset = InternalPositionToScreenSpace(start).Rounded() + new Vector2(11f, -3f);
							textOffset = new Vector2(49f, 29f);
							alignment = TextAlignment.Left;
							textTransform = EditorScreen.ViewDown;
							break;
						case 2:
							start = new Index2(host.Bounds.End.X, host.Bounds.Start.Y);
							change = new Index2(0, 1);
							texture = Assets.Textures.Network.Grid.StationShort;
							offset = InternalPositionToScreenSpace(start).Rounded() + new Vector2(-78f, -4f);
							rotation = SamplerState.Rotate90;
							textOffset = new Vector2(198f, 30f);
							alignment = TextAlignment.Right;
							textTransform = EditorScreen.ViewRight;
							break;
						case 3:
							start = host.Bounds.End + new Index2(0, -1);
							change = new Index2(0, -1);
							texture = Assets.Textures.Network.Grid.StationLong;
							offset = InternalPositionToScreenSpace(start).Rounded() + new Vector2(-7f, -44f);
							rotation = SamplerState.Rotate180;
							textOffset = new Vector2(50f, 115f);
							alignment = TextAlignment.Left;
							textTransform = EditorScreen.ViewRight;
							break;
					}

					// A strip stepping along X needs a host at least 2 tiles wide, and one
					// stepping along Y needs a host at least 2 tiles tall; smaller hosts skip that
					// side.
					if (change.X != 0 && host.Bounds.Size.X < 2)
					{
						continue;
					}

					if (change.Y != 0 && host.Bounds.Size.Y < 2)
					{
						continue;
					}

					bool isBlocked = false;
					// A side is blocked if any of start, start + change or start + 2 * change is
					// occupied. For example, start (4, 2) with change (1, 0) checks (4, 2), (5, 2)
					// and (6, 2).
					for (int j = 0; j < 3; j++)
					{
						if (occupied.Contains(start + change * j))
						{
							isBlocked = true;
							break;
						}
					}

					if (isBlocked)
					{
						continue;
					}

					// Draw the station with the host's name.
					SceneRenderer.DrawWithModes(texture, Color.White, offset, BlendMode.Normal, rotation);
					DrawTransformedLabel(host.Name.ToUpperInvariant(), offset + textOffset, Assets.Fonts.Medium, Color.FromHex(0xBFF1E7), textTransform, alignment, 275f);

					// Marking the strip occupied keeps later hosts' stations off it, and the break
					// stops after the first side that was drawn. A host with every side blocked
					// gets no station.
					for (int i = 0; i < 3; i++)
					{
						occupied.Add(start + change * i);
					}

					break;
				}
			}
			else if (host.LabelSide != HostLabelSide.None)
			{
				string labelText;
				Color labelColor;
				Index2 anchor = new Index2(0, 0);
				Vector2 offset = Vector2.Zero;
				TextAlignment alignment = TextAlignment.Left;
				Matrix4 textTransform = Matrix4.Identity();
				// This is the default width limit for the label; on TargetHost it drops to 210 for
				// hosts that are not compact.
				float limit = 280f;
				if (host.LabelSide == HostLabelSide.Left)
				{
					anchor = new Index2(host.Bounds.Start.X, host.Bounds.End.Y - 1);
					offset = new Vector2(-27f, 4f);
					alignment = TextAlignment.Left;
					textTransform = EditorScreen.ViewLeft;
					// These puzzles replace the rotation with fixed skew matrices. On
					// OpticalNetwork the skew applies only to hosts whose first sprite is neither
					// a splitter nor a merger, which reads Sprites[0], so such hosts need at least
					// one sprite.
					if (SolutionData.GetPuzzleId() == Puzzles.SkewedWestLabels)
					{
						textTransform = new Matrix4(0.85f, 0.55f, 0f, 0f, -0.49f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);
					}

					if (SolutionData.GetPuzzleId() == Puzzles.OpticalNetwork && host.Sprites[0].Texture != Assets.Textures.Network.Optical.Splitter && host.Sprites[0].Texture != Assets.Textures.Network.Optical.Merger)
					{
						textTransform = new Matrix4(0.85f, 0.55f, 0f, 0f, -0.49f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);
					}
				}
				else if (host.LabelSide == HostLabelSide.TopLeft)
				{
					anchor = host.Bounds.Start;
					offset = new Vector2(48f, -50f);
					alignment = TextAlignment.Right;
					textTransform = EditorScreen.ViewLeft;
					if (SolutionData.GetPuzzleId() == Puzzles.SkewedNorthLabels)
					{
						textTransform = new Matrix4(0.85f, 0.25f, 0f, 0f, -0.49f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);
					}

					if (SolutionData.GetPuzzleId() == Puzzles.TargetHost && host.Name == StringLookup.Get(-1969054652))
					{
						textTransform = new Matrix4(0.85f, 0f, 0f, 0f, -0.41f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);
					}
				}
				else if (host.LabelSide == HostLabelSide.TopRight)
				{
					anchor = host.Bounds.Start;
					offset = new Vector2(140f, -50f);
					alignment = TextAlignment.Left;
					textTransform = EditorScreen.ViewUp;
				}
				else if (host.LabelSide == HostLabelSide.Right)
				{
					anchor = new Index2(host.Bounds.End.X - 1, host.Bounds.Start.Y);
					offset = new Vector2(241f, 7f);
					alignment = TextAlignment.Right;
					textTransform = EditorScreen.ViewUp;
				}

				// On puzzles that are not Freeform, the own process is labeled with the player's
				// vignette name, a fixed lookup string for vignette 0, or the save file name. The
				// label is upper case, with its own color and right alignment.
				if (isOwnProcess && puzzle.Type != PuzzleType.Freeform)
				{
					if (puzzle.HasPlayerVignette)
					{
						if (puzzle.PlayerVignette == 0)
						{
							labelText = StringLookup.Get(-1969089290);
						}
						else
						{
							labelText = Vignette.Names[puzzle.PlayerVignette];
						}
					}
					else
					{
						labelText = Utility.PrintWrap(GameLogic.Current.SaveFile.GetName());
					}

					labelText = labelText.ToUpperInvariant();
					labelColor = Color.FromHex(0x3A2A23);
					offset += new Vector2(-5f, -1f);
					alignment = TextAlignment.Right;
				}
				else if (isOpponentProcess)
				{
					// The opponent process shows the opponent vignette's name, left aligned and
					// shifted by a large fixed offset.
					labelText = Vignette.Names[puzzle.OpponentVignette];
					labelText = labelText.ToUpperInvariant();
					labelColor = Color.FromHex(0x31D7F3);
					offset += new Vector2(-276f, -163f);
					alignment = TextAlignment.Left;
				}
				else
				{
					labelText = host.Name.ToUpperInvariant();
					labelColor = host.LabelColor;
					offset += host.LabelOffset;
				}

				// A label supplied by the scenario overrides every choice above and is shortened
				// by FitText.
				Maybe<string> scenarioLabel = _sim.GetScenario().GetHostLabel(host, false);
				scenarioLabel.IfSome(text => labelText = FitText(text));
				if (SolutionData.GetPuzzleId() == Puzzles.TargetHost && !host.IsCompact)
				{
					limit = 210f;
				}

				// Everything from the first occurrence of this lookup string onward is dropped, so
				// only the text before it is shown.
				if (labelText.Contains(StringLookup.Get(-1969034228)))
				{
					labelText = labelText.Substring(0, labelText.IndexOf(StringLookup.Get(-1969034228)));
				}

				// The label position combines the anchor tile's projection, the side offset and
				// the host's own DrawOffset.
				Vector2 labelPosition = InternalPositionToScreenSpace(anchor) + offset + host.DrawOffset;
				DrawTransformedLabel(labelText, labelPosition, Assets.Fonts.HostLabel, labelColor, textTransform, alignment, limit);
			}
		}

		// Draw the links.
		Team currentTeam = CurrentTeam();
		foreach (SimHost host in _sim.Hosts)
		{
			if (AppInfo.BlueprintsEvolution)
			{
				break;
			}

			foreach (SimHostLink link in host.Links)
			{
				if (!link.IsDrawnBy(host))
				{
					continue;
				}

				// Severed links get a red tile highlight and others a white one, both at half
				// alpha when HighlightsTiles is on.
				Color highlightColor = link.IsSevered ? Color.Red : Color.White;
				// Pass 0 handles the IndexA end with its counter and host, pass 1 the IndexB end.
				for (int i = 0; i < 2; i++)
				{
					Maybe<int> count;
					Index2 orientation;
					Vector2 offset;
					SimHost linkHost;
					if (i == 0)
					{
						count = link.CounterA.GetCount(currentTeam);
						orientation = link.IndexA;
						offset = link.OffsetA + link.HostA.DrawOffset;
						linkHost = link.HostA;
					}
					else
					{
						count = link.CounterB.GetCount(currentTeam);
						orientation = link.IndexB;
						offset = link.OffsetB + link.HostB.DrawOffset;
						linkHost = link.HostB;
					}

					bool isOwnProcess = _sim.Teams.Any(pair => pair.Key == CurrentTeam() && pair.Value.Process == linkHost);
					// On puzzles that are not Freeform, an end on the own process gets a fixed
					// offset instead of its own. On the red process, that offset also follows the
					// scroll offset rotated by ViewRight.
					if (isOwnProcess && Puzzles.Get(SolutionData.GetPuzzleId()).Type != PuzzleType.Freeform)
					{
						if (_sim.Teams[Team.Red].Process == linkHost)
						{
							offset = new Vector2(3f, -2f);
							offset = offset + EditorScreen.ViewRight.Transform(new Vector2(_sim.ScrollOffset, 0f).ToVector3(0f)).XY;
						}
						else if (_sim.Teams[Team.Blue].Process == linkHost)
						{
							offset = new Vector2(12f, -8f);
						}
					}

					bool isGridHost = hasGrid && !isOwnProcess;
					LinkDirection direction = link.GetDirection(orientation);
					// A count is drawn only at an end that has a direction. Each direction has its
					// own offset, which differs for grid hosts, and its own rotation, either right
					// or down.
					if (direction != LinkDirection.None && count.HasValue())
					{
						Matrix4 textTransform = Matrix4.Identity();
						switch (direction)
						{
							case LinkDirection.Right:
								offset += isGridHost ? new Vector2(56f, 33f) : new Vector2(53f, 42f);
								textTransform = EditorScreen.ViewRight;
								break;
							case LinkDirection.Down:
								offset += isGridHost ? new Vector2(128f, 34f) : new Vector2(129f, 41f);
								textTransform = EditorScreen.ViewDown;
								break;
							case LinkDirection.Left:
								offset += isGridHost ? new Vector2(106f, 62f) : new Vector2(92f, 68f);
								textTransform = EditorScreen.ViewRight;
								break;
							case LinkDirection.Up:
								offset += isGridHost ? new Vector2(78f, 61f) : new Vector2(86f, 61f);
								textTransform = EditorScreen.ViewDown;
								break;
						}

						Vector2 position = InternalPositionToScreenSpace(orientation) + offset;
						string text = Utility.UcFirst(count.GetValue().ToString());
						// On CompactLinks, counters of 1 x 1 hosts are squeezed horizontally and
						// stretched slightly vertically.
						if (SolutionData.GetPuzzleId() == Puzzles.CompactLinks && host.Bounds.Size == new Index2(1, 1))
						{
							textTransform *= Matrix4.CreateScale(new Vector3(0.85f, 1.05f, 1f));
						}

						DrawTransformedLabel(text, position, Assets.Fonts.Small, Color.White, textTransform);
					}

					// LinkCounters also shows the A-end count for links without a direction,
					// placed and rotated by the link's axis.
					if (SolutionData.GetPuzzleId() == Puzzles.LinkCounters && count.HasValue() && link.Direction == LinkDirection.None && i == 0)
					{
						string text = count.GetValue().ToString();
						if (link.Axis == Axis.Horizontal)
						{
							Vector2 position = InternalPositionToScreenSpace(orientation) + new Vector2(86f, 44f) + offset;
							DrawTransformedLabel(text, position, Assets.Fonts.Small, Color.White, EditorScreen.ViewRight);
						}
						else
						{
							Vector2 position = InternalPositionToScreenSpace(orientation) + new Vector2(103f, 46f) + offset;
							DrawTransformedLabel(text, position, Assets.Fonts.Small, Color.White, EditorScreen.ViewDown);
						}
					}
				}

				if (Puzzles.Get(SolutionData.GetPuzzleId()).HighlightsTiles)
				{
					foreach (Index2 index in new[] { link.IndexA, link.IndexB })
					{
						DrawTileOverlay(Assets.Textures.Network.Highlights.Link, highlightColor.WithAlpha(0.5f), index);
					}
				}
			}
		}

		// Draw the special backgrounds.
		foreach (var background in _sim.SpecialBackgrounds)
		{
			if (!background.IsBackLayer)
			{
				SceneRenderer.DrawWithModes(background.Texture, background.Color, _bounds.BottomLeft + background.Position + background.Texture.Offset, BlendMode.Normal, background.Sampler);
			}
		}

		// Draw the register tags.
		foreach (SimHost host in _sim.Hosts)
		{
			if (AppInfo.BlueprintsEvolution)
			{
				break;
			}

			foreach (SimRegister register in host.Registers)
			{
				if (register.Label.HasValue())
				{
					// Tags are drawn for labeled registers of every host, visible or not, before
					// the depth-sorted entities, so entities can cover them.
					Vector2 position = InternalPositionToScreenSpace(register.Position) + register.Host.DrawOffset;
					Vector2 startOffset = new Vector2(position.X + EditorScreen.TileSize.X * 0.5f - 2f, position.Y + 163f);
					SceneRenderer.Draw(Assets.Textures.Network.Labels.RegisterTag, startOffset + new Vector2(-78f, 41f));
					DrawLabel(Utility.UcFirst(register.Label.GetValue()), startOffset + new Vector2(2f, 61f), Assets.Fonts.Subheader, Color.Black);
				}
			}
		}

		if (!AppInfo.BlueprintsEvolution)
		{
			_sim.GetScenario().DrawBackground(delta, false);
		}

		// Collect everything that is drawn in depth order.
		var drawables = new List<INetworkDrawable>();
		drawables.AddRange(DictionaryHelper.ChooseValues<EntityID, SimEntity>(hiddenEntities, id => FindEntity(id)));
		// Registers of hidden hosts join the entities, so both kinds are ordered by one depth
		// sort.
		foreach (SimHost host in _sim.Hosts)
		{
			if (!host.IsVisible(false))
			{
				drawables.AddRange(host.Registers);
			}
		}

		// Negating the comparison sorts by descending depth, so the deepest drawable is drawn
		// first and nearer ones paint over it.
		drawables.Sort((a, b) => -a.GetDepth().CompareTo(b.GetDepth()));

		// Draw the movement trails.
		foreach (MoveAnimation moveAnimation in MoveAnimations)
		{
			Texture[] trailFrames = Assets.Textures.Exa.Effects.Trail;
			// The trail frame follows the animation's time at 30 frames per second, clamped to the
			// last frame.
			Texture trail = trailFrames[Utility.Clamp((int)(moveAnimation.Time * 30f), 0, trailFrames.Length - 1)];
			for (int i = 0; i < moveAnimation.Indexes.Length - 1; i++)
			{
				Vector2 start = PositionToScreenSpace(moveAnimation.Indexes[i]);
				Vector2 end = PositionToScreenSpace(moveAnimation.Indexes[i + 1]);
				Color color = Color.White.WithAlpha(0.8f);
				Vector2 direction = end - start;
				Vector2 unit = direction.Normalized();
				float length = direction.Length();
				// widen is perpendicular to the segment and as long as half the trail height: the
				// cross product with +Z has the segment's length, and scale divides that length
				// out. For a segment of (100, 0) and a texture 20 high, the cross product is (0,
				// -100) and scale is 0.1, so widen is (0, -10).
				float scale = 0.5f * (trail.Height() / length);
				Vector2 widen = scale * Vector3.Cross(direction.ToVector3(0f), new Vector3(0f, 0f, 1f)).XY;
				Vector2 parameters = SceneRenderer.State().Parameters;
				PackedColor packed = color.WithPremultipliedAlpha().Packed();
				if (i == 0)
				{
					// The first segment starts 20 units behind its first point, which extends the
					// trail's tail.
					start -= 20 * unit;
				}

				Vector2 startInner = start - widen;
				Vector2 startOuter = start + widen;
				Vector2 endInner = end - widen;
				Vector2 endOuter = end + widen;
				// Inner joints are mitered against the neighboring segment so consecutive quads
				// meet; the two open ends of the trail stay square.
				if (i != 0)
				{
					MiterCorner(start, end, PositionToScreenSpace(moveAnimation.Indexes[i - 1]), widen, out startOuter, out startInner);
				}

				if (i != moveAnimation.Indexes.Length - 2)
				{
					MiterCorner(end, start, PositionToScreenSpace(moveAnimation.Indexes[i + 2]), widen, out endOuter, out endInner);
				}

				// U runs from 0 to 1 on the first segment and stays at 1 on later ones, so the
				// start of the texture appears only at the tail.
				SceneRenderer.DrawQuad(trail, Vertex(startOuter, i == 0 ? 0 : 1, 0f, parameters, packed), Vertex(startInner, i == 0 ? 0 : 1, 1f, parameters, packed), Vertex(endInner, 1f, 1f, parameters, packed), Vertex(endOuter, 1f, 0f, parameters, packed));
			}

			// Trails age at twice real time.
			moveAnimation.Time += delta * 2f;
		}

		// With time growing by 2/30 per recording frame, a trail texture of N frames is removed
		// after N / 2 recording frames; a 12-frame texture lasts 6 frames.
		MoveAnimations.RemoveWhere(x => x.Time >= Assets.Textures.Exa.Effects.Trail.Length / 30f);

		// Draw the entities and registers.
		foreach (INetworkDrawable drawable in drawables)
		{
			if (AppInfo.BlueprintsEvolution)
			{
				break;
			}

			SimEntity entity;
			SimRegister register;
			if (Utility.TryCast<INetworkDrawable, SimEntity>(drawable, out entity))
			{
				Vector2 position = InternalPositionToScreenSpace(entity.GetPosition());
				position += entity.GetHost().DrawOffset;
				bool isHidden = false;
				float highlight = 0f;
				SimExa exa = null;
				SimFile file = null;
				if (Utility.TryCast<SimEntity, SimExa>(entity, out exa))
				{
					highlight = Math.Max(highlight, exa.Highlight);
					Index2 exaPosition = exa.GetPosition();
					// The low byte of the position's hash offsets the loop counter, so exas on
					// different tiles do not animate in lockstep.
					int seed = (byte)exaPosition.GetHashCode();
					int loopFrame = (int)(_frame + seed);
					int stepFrame = (int)Math.Floor((_elapsedTime - _lastStepTime) * 30f);
					ExaSpriteSet sprites = ExaSprites.Get(exa, currentTeam);
					Texture[] frames = sprites.Idle;
					Maybe<Texture[]> effect = EmptyHolder.None;
					Vector2 effectOffset = Vector2.Zero;
					int animationLength = 0;
					bool loops = false;
					bool shakes = false;
					bool isCrashing = false;
					bool hidesFile = false;
					// Idle exas loop their Idle or Shaking frames on loopFrame, while Working
					// plays once on stepFrame. Moving and Crashing play once and set
					// animationLength. Entering and Leaving keep the Idle frames and play a spawn
					// or despawn effect on top.
					if (exa.State == ExaState.Idle)
					{
						if (exa.Pose == ExaPose.Normal)
						{
							frames = sprites.Idle;
							loops = true;
						}
						else if (exa.Pose == ExaPose.Working)
						{
							frames = sprites.Working;
						}
						else if (exa.Pose == ExaPose.Shaking)
						{
							frames = sprites.Shaking;
							loops = true;
							shakes = true;
						}
					}
					else if (exa.State == ExaState.Moving)
					{
						frames = sprites.Moving;
						animationLength = frames.Length;
					}
					else if (exa.State == ExaState.Crashing)
					{
						frames = sprites.Crashing;
						animationLength = frames.Length;
						isCrashing = true;
					}
					else if (exa.State == ExaState.Entering)
					{
						effect = Assets.Textures.Exa.Effects.Spawn;
						effectOffset = new Vector2(170f, 66f);
						animationLength = effect.GetValue().Length;
						// The held file is hidden only on the first recording frame after the step
						// in which the exa entered.
						hidesFile = stepFrame == 0;
					}
					else if (exa.State == ExaState.Leaving)
					{
						effect = Assets.Textures.Exa.Effects.Despawn;
						effectOffset = new Vector2(170f, 66f);
						animationLength = effect.GetValue().Length;
					}

					Vector2 drawPosition = (position + new Vector2(-78f, -34f)).RoundedToEven();
					Vector2 facingOffset = new Vector2(0f, EditorScreen.FacingHeights[exa.Facing]);
					// Looping frames wrap with a modulo; one-shot frames clamp, so a finished
					// animation holds its last frame until the exa is set back to Idle.
					Texture body = loops ? frames[loopFrame % frames.Length] : frames[Utility.Clamp(stepFrame, 0, frames.Length - 1)];
					Vector2 anchor = body.Pivot + body.Offset;
					// Parameters.Y carries the highlight for this draw only and is set back to 0,
					// so later draws get 0.
					SceneRenderer.State().Parameters.Y = highlight;
					SceneRenderer.Draw(body, drawPosition + body.Offset);
					SceneRenderer.State().Parameters.Y = 0f;

					// This reset to Idle ends the hold on crashing exas in AnimateSimulation, and
					// it lets IsSimulationIdle report true again.
					if (exa.State != ExaState.Idle && stepFrame >= animationLength)
					{
						exa.State = ExaState.Idle;
					}

					// Draw the head and eyes.
					if (exa.Mode == 0)
					{
						// Heads are stored in pairs per facing, active first and inactive second:
						// facing 3 on an inactive exa picks index 2 * 3 + 1 = 7.
						Texture head = (exa.Team == currentTeam ? Assets.Textures.Exa.OwnHeads : Assets.Textures.Exa.OtherHeads)[2 * exa.Facing + (exa.IsActive ? 0 : 1)];
						Texture eyes;
						if (exa.Team == currentTeam)
						{
							eyes = isCrashing ? Assets.Textures.Exa.OwnCrashEyes : Assets.Textures.Exa.OwnEyes;
						}
						else
						{
							eyes = isCrashing ? Assets.Textures.Exa.OtherCrashEyes : Assets.Textures.Exa.OtherEyes;
						}

						// The head follows the body. shift is how far this frame's anchor sits
						// from the anchor of the first Idle frame, so a body frame that moves its
						// pivot carries the head with it.
						Vector2 idleAnchor = sprites.Idle[0].Pivot + sprites.Idle[0].Offset;
						Vector2 shift = anchor - idleAnchor;
						Vector2 headPosition = drawPosition + shift;
						Matrix4 headTransform = Matrix4.CreateSprite(headPosition + head.Offset, head.Size);
						Matrix4 eyesTransform = Matrix4.CreateSprite(headPosition + facingOffset, eyes.Size);
						if (shakes)
						{
							// Shaking rotates the head and eyes about the idle anchor by 0, 0.02,
							// 0.04, 0.06 or 0.08 as loopFrame cycles through 5 values.
							headTransform = Matrix4.CreateRotatedSprite(drawPosition + shift + head.Offset, idleAnchor - head.Offset, loopFrame % 5 * 0.02f, head.Size);
							eyesTransform = Matrix4.CreateRotatedSprite(drawPosition + shift + facingOffset, idleAnchor, loopFrame % 5 * 0.02f, eyes.Size);
						}

						SceneRenderer.State().Parameters.Y = highlight;
						SceneRenderer.DrawTransformed(head, Color.White, headTransform);
						if (exa.IsActive)
						{
							SceneRenderer.DrawTransformed(eyes, Color.White, eyesTransform);
						}

						SceneRenderer.State().Parameters.Y = 0f;
					}

					// Draw the action effects.
					foreach (ExaAction action in _result.Actions)
					{
						// Effects come only from the latest step's actions. The acting exa shows
						// its action frames from stepFrame 0, and the target shows hit frames
						// starting 6 frames later; with stepFrame 8, the target shows hit frame 2.
						Texture[] sourceFrames = ExaSprites.GetActionFrames(action.Exa, currentTeam);
						Texture[] targetFrames = ExaSprites.GetHitFrames(action.Exa, currentTeam);
						Vector2 actionOffset = action.Exa.Team == Team.Neutral ? new Vector2(0f, 27f) : new Vector2(-1f, 4f);
						if (exa == action.Exa)
						{
							if (stepFrame >= 0 && stepFrame < sourceFrames.Length)
							{
								Texture sourceFrame = sourceFrames[stepFrame];
								SceneRenderer.Draw(sourceFrame, drawPosition + sourceFrame.Offset + facingOffset + actionOffset);
							}
						}
						else if (exa == action.Target)
						{
							int hitFrame = stepFrame - 6;
							if (hitFrame >= 0 && hitFrame < targetFrames.Length)
							{
								SceneRenderer.Draw(targetFrames[hitFrame], drawPosition + new Vector2(48f, 55f));
							}
						}
					}

					// Draw the held file.
					if (exa.HeldFile.HasValue() && !hidesFile)
					{
						// Mode 0 exas hold the file at the body anchor; other modes hold it at a
						// fixed point.
						Vector2 filePosition = exa.Mode == 0 ? drawPosition + anchor : drawPosition + new Vector2(171f, 149f);
						DrawFile(puzzle, exa.HeldFile.GetValue(), filePosition + new Vector2(7f, -81f), 0.75f, 0f);
						SceneRenderer.Draw(Assets.Textures.Exa.HeldFileShadow, filePosition + new Vector2(-171f, -148f));
					}

					if (effect.HasValue())
					{
						int effectIndex = Utility.Clamp(stepFrame, 0, effect.GetValue().Length - 1);
						Texture effectFrame = effect.GetValue()[effectIndex];
						SceneRenderer.Draw(effectFrame, drawPosition + effectOffset + effectFrame.Offset);
					}

					// The highlight fades by delta / 0.3 per frame. At 1/30 s that is about 0.111
					// per frame, so a full highlight of 1 is gone after 9 frames.
					exa.Highlight = Math.Max(0f, exa.Highlight - delta / HighlightFadeSeconds);
				}
				else if (Utility.TryCast<SimEntity, SimFile>(entity, out file))
				{
					// A file that was just dropped stays hidden until stepFrame reaches 3 after
					// the last visible step; while hidden, its name label is skipped too.
					int stepFrame = (int)Math.Floor((_elapsedTime - _lastStepTime) * 30f);
					if (!file.IsJustDropped || stepFrame >= 3)
					{
						SceneRenderer.Draw(Assets.Textures.Network.FileShadow, position + new Vector2(49f, 26f));
						DrawFile(puzzle, file, position + new Vector2(60f, 40f), 0.85f, highlight);
					}
					else
					{
						isHidden = true;
					}
				}
				else
				{
					throw new InvalidStateException(StringLookup.Get(-1969045864));
				}

				// Draw the entity's name.
				if ((exa == null || exa.Team == CurrentTeam()) && !isHidden)
				{
					// Names are shown for files and for the current team's exas only.
					TextFont nameFont = GameConstants.LabelFont();
					TextFont valueFont = Assets.Fonts.Tiny;
					string text = Utility.PrintWrap(entity.GetDisplayName(CurrentTeam()));
					Maybe<string> valueText = EmptyHolder.None;
					// The exa's last value wins. Without one, the first message animation heading
					// to this exa supplies the text.
					if (exa != null && exa.LastValue.HasValue())
					{
						ExaValue exaValue = exa.LastValue.GetValue();
						valueText = exaValue.ToDisplayString(false);
					}

					if (!valueText.HasValue() && exa != null)
					{
						foreach (MessageAnimation messageAnimation in MessageAnimations)
						{
							if (messageAnimation.To == exa)
							{
								valueText = messageAnimation.FromMessage.ToDisplayString(false);
								break;
							}
						}
					}

					if (valueText.HasValue())
					{
						// Values lose their newlines, are cut to 7 characters plus an ellipsis and
						// are wrapped in angle brackets, so HELLOWORLD becomes <HELLOWO...>.
						valueText = valueText.GetValue().Replace("\n", string.Empty);
						if (valueText.GetValue().Length > 7)
						{
							valueText = valueText.GetValue().Substring(0, 7) + "...";
						}

						valueText = string.Format("<{0}>", valueText.GetValue());
					}

					// Exas with facing 3 or 4 move the name offset from 160 to 167 or 179.
					float offset = 160f;
					if (exa != null)
					{
						if (exa.Facing == 3)
						{
							offset = 167f;
						}
						else if (exa.Facing == 4)
						{
							offset = 179f;
						}
					}

					// Names longer than 8 characters are cut, not wrapped.
					if (text.Length > 8)
					{
						text = text.Substring(0, 8);
					}

					Vector2 namePosition = new Vector2(position.X + EditorScreen.TileSize.X * 0.5f + 1f, position.Y + offset);
					Bounds2 textBounds = SceneRenderer.MeasureText(text, namePosition, nameFont, TextAlignment.Center, 1f, 0.6f, float.MaxValue, float.MaxValue);
					// When there is a value line, the backing box takes its horizontal extent if
					// it is wider and grows by 29 in Y to cover it.
					if (valueText.HasValue())
					{
						Bounds2 valueBounds = SceneRenderer.MeasureText(valueText.GetValue(), namePosition, valueFont, TextAlignment.Center, 1f, 0.6f, float.MaxValue, float.MaxValue);
						if (valueBounds.Width > textBounds.Width)
						{
							textBounds.Min.X = valueBounds.Min.X;
							textBounds.Max.X = valueBounds.Max.X + 1f;
						}

						textBounds.Max.Y += 29f;
					}

					textBounds.Max.X -= 5f;
					textBounds.Max.Y += 1f;
					// A file is locked when it lacks the Editable flag. Its box widens by 10 in X
					// and the name moves 12 to the left to leave room for the lock icon.
					bool isLocked = file != null && (file.Flags & FileFlags.Editable) != FileFlags.Editable;
					if (isLocked)
					{
						textBounds = textBounds.Expanded(10f, 0f);
						namePosition.X -= 12f;
					}

					// Draw a slim transparent box behind the name.
					SceneRenderer.DrawQuad(Color.Black.WithAlpha(0.6f), textBounds.Expanded(16f, 0f));
					DrawLabel(text, namePosition, GameConstants.LabelFont(), Color.White);

					if (isLocked)
					{
						SceneRenderer.DrawTextureColored(Assets.Textures.Interface.LockIcon, Color.White, textBounds.GetEdgePosition(Direction.Top) + new Vector2(-15f, 6f));
					}

					if (valueText.HasValue())
					{
						DrawLabel(valueText.GetValue(), namePosition + new Vector2(0f, 33f), valueFont, Color.White);
					}
				}
			}
			else if (Utility.TryCast<INetworkDrawable, SimRegister>(drawable, out register))
			{
				const float iconScale = 0.9f;
				Vector2 position = InternalPositionToScreenSpace(register.Position) + register.Host.DrawOffset;
				// Write-only registers use the alternate exit texture; vertical hosts and the
				// TargetHost case then override the icon.
				Texture icon = register.Kind == RegisterKind.WriteOnly ? puzzle.ExitTextureAlt : puzzle.ExitTexture;
				if (register.Host.IsVertical)
				{
					icon = SolutionData.GetPuzzleId() == Puzzles.OpticalNetwork ? Assets.Textures.Network.Optical.OutputSplit : Assets.Textures.Network.Nexus.ExitPointer;
				}

				if (SolutionData.GetPuzzleId() == Puzzles.TargetHost && register.Host.Name == StringLookup.Get(-1969054652))
				{
					icon = Assets.Textures.Network.Icons.TargetTick;
				}

				// On SignalExit, each running signal exit animation sets Parameters.Y to a sine
				// pulse over its length: 0 at the start, 1 halfway and 0 again at the end. If
				// several are running, the last one in the set wins.
				if (SolutionData.GetPuzzleId() == Puzzles.SignalExit)
				{
					foreach (StandaloneAnimation animation in StandaloneAnimations)
					{
						if (animation.Frames == Assets.Textures.Network.Animations.Signal.Exit)
						{
							SceneRenderer.State().Parameters.Y = (float)Math.Sin(animation.Time * 30f / animation.Frames.Length * Math.PI);
						}
					}
				}

				SceneRenderer.DrawScaled(icon, Color.White, position + new Vector2(58f, 32f), icon.Size * iconScale);
				// Reset right after the icon, so the pulse affects only the icon.
				SceneRenderer.State().Parameters.Y = 0f;

				string firstLine = register.Name;
				Vector2 startOffset = new Vector2(position.X + EditorScreen.TileSize.X * 0.5f - 2f, position.Y + 163f);
				Bounds2 textBounds = SceneRenderer.MeasureText(firstLine, startOffset, GameConstants.LabelFont(), TextAlignment.Center, 1f, 0.6f, float.MaxValue, float.MaxValue);

				// Draw a slim transparent box behind the name.
				SceneRenderer.DrawQuad(Color.Black.WithAlpha(0.6f), textBounds.Expanded(11f, 9f, 0f, 0f));
				DrawLabel(firstLine, startOffset, GameConstants.LabelFont(), Color.White);

				// Draw the value on the bottom.
				if (register.Kind == RegisterKind.Readable)
				{
					// Only Readable registers show a value, which is read from the scenario for
					// the current team.
					ExaValue exaValue = _sim.GetScenario().GetRegisterValue(register, false, currentTeam, false);
					string text;
					// The Delay register on DelayCounter is zero-padded to four digits, so 42
					// shows as 0042.
					if (exaValue.HasIntValue() && SolutionData.GetPuzzleId() == Puzzles.DelayCounter && register.Name == "Delay")
					{
						int number = exaValue.IntValue.Value;
						text = number.ToString("D4");
					}
					else
					{
						text = exaValue.ToDisplayString(true);
					}

					// Values longer than 3 characters switch to the wide tiny font and sit at 79
					// instead of 77, capped at 54 wide.
					TextFont font = text.Length > 3 ? Assets.Fonts.TinyWide : Assets.Fonts.Tiny;
					DrawTransformedLabel(text, position + new Vector2(99f, text.Length > 3 ? 79 : 77), font, Color.White, EditorScreen.ViewUp, TextAlignment.Center, 54f);
				}
			}
			else
			{
				throw new InvalidStateException(StringLookup.Get(-1969045864));
			}
		}

		foreach (StandaloneAnimation animation in StandaloneAnimations)
		{
			// The clamp shows frame 0 during the skipped time: with a skip of 3, times of 0 to
			// 3/30 give indexes -3 to 0, so frame 0 is held for 4 recording frames.
			int frameIndex = Utility.Clamp((int)(animation.Time * 30f) - animation.FramesToSkip, 0, animation.Frames.Length - 1);
			Texture frame = animation.Frames[frameIndex];
			SceneRenderer.DrawScaled(frame, Color.White, animation.Start + frame.Offset * animation.Scale, frame.Size * animation.Scale);
			animation.Time += delta;
		}

		// An animation is removed once its time covers all its frames plus the skipped ones, so
		// each frame after frame 0 is shown for about one recording frame.
		StandaloneAnimations.RemoveWhere(x => x.Time >= (x.Frames.Length + x.FramesToSkip) / 30d);

		if (!AppInfo.BlueprintsEvolution)
		{
			_sim.GetScenario().DrawForeground(delta, false);
		}

		// Remove animations that are no longer valid.
		MessageAnimations.RemoveWhere(x => x.From.GetPosition() != x.FromIndex || x.To.GetPosition() != x.ToIndex);

		// Draw the message animations.
		foreach (MessageAnimation messageAnimation in MessageAnimations)
		{
			Texture planeTexture = Assets.Textures.Exa.Effects.Message;
			// Both endpoints sit above their exa's tile by that exa's facing height plus 96.
			Vector2 from = PositionToScreenSpace(messageAnimation.FromIndex) + new Vector2(0f, EditorScreen.FacingHeights[messageAnimation.From.Facing] + 96f);
			Vector2 to = PositionToScreenSpace(messageAnimation.ToIndex) + new Vector2(0f, EditorScreen.FacingHeights[messageAnimation.To.Facing] + 96f);
			// Longer flights arc higher and use more points; distances from 100 to 1000 are
			// remapped to heights from 75 to 150 and to point counts from 20 to 40.
			float height = Utility.Remap(Vector2.Distance(from, to), 100f, 1000f, 75f, 150f);
			var points = new Vector2[(int)Utility.Remap(Vector2.Distance(from, to), 100f, 1000f, 20f, 40f)];
			for (int i = 0; i < points.Length; i++)
			{
				float progress = i / (float)(points.Length - 1);
				points[i] = Utility.Lerp(from, to, progress);
				// Adds a parabola that is 0 at both ends and equals the full height at progress
				// 0.5; at progress 0.25 it adds 0.75 of the height.
				points[i].Y += height * (float)(1.0 - Math.Pow(progress * 2f - 1f, 2.0));
			}

			// current sweeps from -1 to 2 over the animation's life, and each segment's alpha is 1
			// minus its distance from current, so a bright band enters, crosses and leaves the
			// arc. At current 0.5, the middle segment is fully opaque and both ends are at half
			// alpha.
			float current = -1f + 3f * (messageAnimation.Time / (Assets.Textures.Exa.Effects.Trail.Length / 30f));
			for (int i = 0; i < points.Length - 1; i++)
			{
				float progress = i / (float)(points.Length - 1);
				float alpha = Utility.Clamp01(1f - Math.Abs(progress - current));
				Color color = Color.White.WithAlpha(alpha);
				Vector2 start = points[i];
				Vector2 end = points[i + 1];
				Vector2 direction = end - start;
				float length = direction.Length();
				float scale = 0.5f * (planeTexture.Height() / length);
				Vector2 widen = scale * Vector3.Cross(direction.ToVector3(0f), new Vector3(0f, 0f, 1f)).XY;
				Vector2 parameters = SceneRenderer.State().Parameters;
				PackedColor packed = color.WithPremultipliedAlpha().Packed();
				Vector2 startInner = start - widen;
				Vector2 startOuter = start + widen;
				Vector2 endInner = end - widen;
				Vector2 endOuter = end + widen;
				// Mitering is skipped when widen lies on an axis, so those quads keep square ends.
				if (widen.X != 0f && widen.Y != 0f)
				{
					if (i != 0)
					{
						MiterCorner(start, end, points[i - 1], widen, out startOuter, out startInner);
					}

					if (i != points.Length - 2)
					{
						MiterCorner(end, start, points[i + 2], widen, out endOuter, out endInner);
					}
				}

				// The first segment maps U from 0 to 0.78 and the last from 0.78 to 1, so the ends
				// of the texture cap the arc; middle segments all sample the single column at U
				// 0.78.
				if (i == 0)
				{
					SceneRenderer.DrawQuad(planeTexture, Vertex(startOuter, 0f, 0f, parameters, packed), Vertex(startInner, 0f, 1f, parameters, packed), Vertex(endInner, 0.78f, 1f, parameters, packed), Vertex(endOuter, 0.78f, 0f, parameters, packed));
				}
				else if (i == points.Length - 2)
				{
					SceneRenderer.DrawQuad(planeTexture, Vertex(startOuter, 0.78f, 0f, parameters, packed), Vertex(startInner, 0.78f, 1f, parameters, packed), Vertex(endInner, 1f, 1f, parameters, packed), Vertex(endOuter, 1f, 0f, parameters, packed));
				}
				else
				{
					SceneRenderer.DrawQuad(planeTexture, Vertex(startOuter, 0.78f, 0f, parameters, packed), Vertex(startInner, 0.78f, 1f, parameters, packed), Vertex(endInner, 0.78f, 1f, parameters, packed), Vertex(endOuter, 0.78f, 0f, parameters, packed));
				}
			}

			// Messages age at 1.5 times real time, so one with N trail frames is removed after N /
			// 1.5 recording frames; 12 frames give 8.
			messageAnimation.Time += delta * 1.5f;
		}

		// Remove animations that have finished.
		MessageAnimations.RemoveWhere(x => x.Time >= Assets.Textures.Exa.Effects.Trail.Length / 30f);

		if (!AppInfo.BlueprintsEvolution)
		{
			_sim.GetScenario().DrawOverlay(delta, false);
		}
	}

	/// <summary>
	/// Draws the host backgrounds, process stations and grid connectors.
	/// </summary>
	/// <param name="frontLayer">If true, draws the layer that is tinted on an offscreen canvas; otherwise, draws in place.</param>
	private void DrawSimulationTeamBackgrounds(bool frontLayer)
	{
		// Every draw in this method goes through this lambda. On the front layer it moves points
		// into the tint canvas's space by subtracting _bounds.BottomLeft and adding (10, -30).
		Action<Texture, Vector2, SamplerState> draw = (texture, point, rotation) =>
		{
			if (frontLayer)
			{
				point = point - _bounds.BottomLeft + new Vector2(10f, -30f);
			}

			SceneRenderer.DrawWithModes(texture, Color.White, point, BlendMode.Normal, rotation);
		};

		bool hasGrid = Puzzles.Get(SolutionData.GetPuzzleId()).Layout != 0;
		IEnumerable<SimHost> hosts;
		// If any host is vertical, all hosts are ordered by descending Start.Y; otherwise they are
		// ordered by the descending sum of both corners' coordinates, so hosts with larger
		// coordinates are drawn first.
		if (_sim.Hosts.Any(x => x.IsVertical))
		{
			hosts = _sim.Hosts.OrderByDescending(x => x.Bounds.Start.Y);
		}
		else
		{
			hosts = _sim.Hosts.OrderByDescending(x => x.Bounds.Start.X + x.Bounds.End.X + x.Bounds.Start.Y + x.Bounds.End.Y);
		}

		foreach (SimHost host in hosts)
		{
			bool isOwnProcess = _sim.Teams.Any(pair => pair.Key == CurrentTeam() && pair.Value.Process == host);
			bool isOpponentProcess = _sim.Teams.Any(pair => pair.Key != CurrentTeam() && pair.Value.Process == host);
			// For vertical hosts, markers of links that are not severed and whose IndexA.Y is past
			// the host's start row are drawn before each sprite, and those before the start row
			// are drawn after it. Markers exactly on the start row are not drawn.
			Action<bool> drawLinkMarkers = isBelow =>
			{
				if (!host.IsVertical)
				{
					return;
				}

				foreach (SimHostLink link in host.Links)
				{
					if (!link.IsSevered)
					{
						if (isBelow && link.IndexA.Y > host.Bounds.Start.Y)
						{
							draw(Assets.Textures.Network.LinkMarker, InternalPositionToScreenSpace(link.IndexA) + new Vector2(-46f, -9f), SamplerState.None);
						}
						else if (!isBelow && link.IndexA.Y < host.Bounds.Start.Y)
						{
							draw(Assets.Textures.Network.LinkMarker, InternalPositionToScreenSpace(link.IndexA) + new Vector2(51f, -63f), SamplerState.None);
						}
					}
				}
			};

			// Tile (X, Y) projects to Origin + ((X - Y) * W / 2, (X + Y) * H / 2), where W and H
			// are the tile size; tile (3, 1) lands at Origin + (W, 2H).
			Vector2 hostPosition = InternalPositionToScreenSpace(host.Bounds.Start);
			// Hosts with sprites are drawn from those sprites only; the red, blue and grid
			// branches apply only to hosts without sprites.
			if (host.Sprites.Count > 0)
			{
				foreach (HostSprite sprite in host.Sprites)
				{
					drawLinkMarkers(true);
					draw(sprite.Texture, hostPosition + sprite.Offset + host.DrawOffset + sprite.Texture.Offset, sprite.Rotation);
					drawLinkMarkers(false);
				}
			}
			else if (_sim.Teams[Team.Red].Process == host && !host.IsHidden)
			{
				// The red process looks different as the own process (versus station, ring or
				// wheel outline, and timer) than when the blue team is recorded (solo station and
				// wheel).
				if (isOwnProcess)
				{
					// The ring or wheel outline is drawn only when the global action wheel has
					// triggers; grid puzzles use the rotated process ring instead.
					if (!_sim.DoesGlobalActionWheelHaveNoTriggers)
					{
						if (hasGrid)
						{
							draw(Assets.Textures.Network.Grid.ProcessRing, hostPosition + new Vector2(218f, 234f), SamplerState.Rotate90);
						}
						else
						{
							draw(Assets.Textures.Network.WheelOutline, hostPosition + new Vector2(198f, 206f) + _sim.GlobalActionOffset, SamplerState.None);
						}
					}

					draw(Assets.Textures.Network.Versus.RedStation, hostPosition + new Vector2(-216f, -72f), SamplerState.None);
					// The timer is drawn only in the in-place pass, never into the tint canvas. It
					// is shifted by the scroll offset rotated with ViewRight, then rounded.
					if (!frontLayer)
					{
						Vector2 timeStart = hostPosition + new Vector2(140f, 184f);
						timeStart = timeStart + EditorScreen.ViewRight.Transform(new Vector2(_sim.ScrollOffset, 0f).ToVector3(0f)).XY.Rounded();
						SceneRenderer.Draw(Assets.Textures.Network.Versus.Timer, timeStart);
					}
				}
				else
				{
					if (!_sim.DoesGlobalActionWheelHaveNoTriggers)
					{
						draw(Assets.Textures.Network.WheelOutline, hostPosition + new Vector2(198f, 206f) + _sim.GlobalActionOffset, SamplerState.None);
					}

					draw(Assets.Textures.Network.Solo.RedStation, hostPosition + new Vector2(-217f, -96f), SamplerState.None);
				}
			}
			else if (_sim.Teams[Team.Blue].Process == host)
			{
				if (isOwnProcess)
				{
					draw(Assets.Textures.Network.Versus.BlueStation, hostPosition + new Vector2(-217f, -71f), SamplerState.None);
					draw(Assets.Textures.Network.WheelOutline, hostPosition + new Vector2(-253f, -70f), SamplerState.None);
				}
				else
				{
					draw(Assets.Textures.Network.Solo.BlueStation, hostPosition + new Vector2(-220f, -95f), SamplerState.None);
					draw(Assets.Textures.Network.WheelOutline, hostPosition + new Vector2(-265f, -67f), SamplerState.None);
				}
			}
			else if (hasGrid)
			{
				// Grid hosts without sprites draw one cell per tile, then an outline through four
				// corner points of the host.
				foreach (Index2 index in host.Bounds.Indexes)
				{
					draw(Assets.Textures.Network.Grid.Cell, InternalPositionToScreenSpace(index) + new Vector2(-7f, -4f), SamplerState.None);
				}

				var corners = new Vector2[]
				{
					InternalPositionToScreenSpace(new Index2(host.Bounds.Start.X, host.Bounds.Start.Y)) + new Vector2(92f, -10f),
					InternalPositionToScreenSpace(new Index2(host.Bounds.End.X, host.Bounds.Start.Y)) + new Vector2(108f, 0f),
					InternalPositionToScreenSpace(new Index2(host.Bounds.End.X, host.Bounds.End.Y)) + new Vector2(92f, 10f),
					InternalPositionToScreenSpace(new Index2(host.Bounds.Start.X, host.Bounds.End.Y)) + new Vector2(76f, 0f),
				};
				Func<int, Vector2> getCorner = cornerIndex =>
				{
					// WrapIndex brings the indexes from -1 to 5 used below into the four corners.
					// Front-layer corners get the same shift as the draw lambda, because the
					// outline quads bypass it.
					Vector2 corner = corners[Utility.WrapIndex(cornerIndex, 4)];
					if (frontLayer)
					{
						corner = corner - _bounds.BottomLeft + new Vector2(10f, -30f);
					}

					return corner;
				};

				// Draw the outline of the host.
				Texture edge = Assets.Textures.Network.Grid.Edge;
				for (int i = 0; i < 4; i++)
				{
					Vector2 a = getCorner(i);
					Vector2 b = getCorner(i + 1);
					Vector2 direction = b - a;
					float length = direction.Length();
					float scale = 0.5f * (edge.Height() / length);
					Vector2 widen = scale * Vector3.Cross(direction.ToVector3(0f), new Vector3(0f, 0f, 1f)).XY;
					Vector2 parameters = SceneRenderer.State().Parameters;
					PackedColor packed = Color.White.WithPremultipliedAlpha().Packed();
					Vector2 startInner;
					Vector2 startOuter;
					Vector2 endInner;
					Vector2 endOuter;
					// Both ends of every edge are mitered against the neighboring edges, so the
					// four quads close the outline.
					MiterCorner(a, b, getCorner(i - 1), widen, out startOuter, out startInner);
					MiterCorner(b, a, getCorner(i + 2), widen, out endOuter, out endInner);
					SceneRenderer.DrawQuad(edge, Vertex(startOuter, i == 0 ? 0 : 1, 0f, parameters, packed), Vertex(startInner, i == 0 ? 0 : 1, 1f, parameters, packed), Vertex(endInner, 1f, 1f, parameters, packed), Vertex(endOuter, 1f, 0f, parameters, packed));
				}
			}

			// Opponent processes get a rotated notice label, drawn only in the in-place pass.
			if (!frontLayer && isOpponentProcess)
			{
				bool isRed = _sim.Teams[Team.Red].Process == host;
				Vector2 noticePosition = hostPosition + (isRed ? new Vector2(115f, -29f) : new Vector2(111f, -28f));
				string notice = (string)LocalizationFactory.Make(StringLookup.Get(-1969092678), string.Empty);
				DrawTransformedLabel(notice, noticePosition + new Vector2(170f, 87f), Assets.Fonts.Notice, Color.FromHex(0x85CBE2), EditorScreen.ViewDown);
			}

			if (!frontLayer && Puzzles.Get(SolutionData.GetPuzzleId()).HighlightsTiles)
			{
				foreach (Index2 index in host.Bounds.Indexes)
				{
					DrawTileOverlay(Assets.Textures.Network.Highlights.Tile, Color.White.WithAlpha(0.5f), index);
				}
			}
		}

		// Draw the grid connectors between hosts.
		if (hasGrid)
		{
			// End is exclusive here: an index is on the edge if it lies in the first or last
			// column or row. For Start (0, 0) and End (3, 3), index (2, 1) is on the edge and (1,
			// 1) is not.
			Func<Index2, Range2, bool> isOnEdge = (index, range) => index.X == range.Start.X || index.X == range.End.X - 1 || index.Y == range.Start.Y || index.Y == range.End.Y - 1;
			foreach (SimHost host in _sim.Hosts)
			{
				foreach (SimHostLink link in host.Links)
				{
					// Each link is drawn once, from the host whose Start comes first along the
					// link's axis. A connector becomes active when its end lies on its host's
					// edge.
					if (link.Axis == Axis.Horizontal && host.Bounds.Start.X < link.GetOtherHost(host).Bounds.Start.X)
					{
						bool isAFirst = link.IndexA.X < link.IndexB.X;
						Index2 first = isAFirst ? link.IndexA : link.IndexB;
						Vector2 position = InternalPositionToScreenSpace(first).Rounded();
						bool isFirstOnEdge = isAFirst ? isOnEdge(link.IndexA, link.HostA.Bounds) : isOnEdge(link.IndexB, link.HostB.Bounds);
						bool isSecondOnEdge = isAFirst ? isOnEdge(link.IndexB, link.HostB.Bounds) : isOnEdge(link.IndexA, link.HostA.Bounds);
						// On horizontal links, compact hosts skip the first connector, its cap and
						// the bridge.
						if (!host.IsCompact)
						{
							draw(isFirstOnEdge ? Assets.Textures.Network.Grid.ConnectorActive : Assets.Textures.Network.Grid.Connector, position + new Vector2(-42f, -23f), SamplerState.Rotate90);
						}

						draw(isSecondOnEdge ? Assets.Textures.Network.Grid.ConnectorActive : Assets.Textures.Network.Grid.Connector, position + new Vector2(97f, 57f), SamplerState.Rotate180);
						draw(Assets.Textures.Network.Grid.ConnectorCap, position + new Vector2(98f, 58f), SamplerState.None);
						if (!host.IsCompact)
						{
							draw(Assets.Textures.Network.Grid.ConnectorCap, position + new Vector2(-44f, -24f), SamplerState.Rotate270);
							draw(Assets.Textures.Network.Grid.Bridge, position + new Vector2(37f, 23f), SamplerState.Rotate90);
						}
					}
					else if (link.Axis == Axis.Vertical && host.Bounds.Start.Y < link.GetOtherHost(host).Bounds.Start.Y)
					{
						bool isAFirst = link.IndexA.Y < link.IndexB.Y;
						Index2 first = isAFirst ? link.IndexA : link.IndexB;
						Vector2 position = InternalPositionToScreenSpace(first).Rounded();
						bool isFirstOnEdge = isAFirst ? isOnEdge(link.IndexA, link.HostA.Bounds) : isOnEdge(link.IndexB, link.HostB.Bounds);
						bool isSecondOnEdge = isAFirst ? isOnEdge(link.IndexB, link.HostB.Bounds) : isOnEdge(link.IndexA, link.HostA.Bounds);
						draw(isSecondOnEdge ? Assets.Textures.Network.Grid.ConnectorActive : Assets.Textures.Network.Grid.Connector, position + new Vector2(-134f, 56f), SamplerState.Rotate270);
						draw(isFirstOnEdge ? Assets.Textures.Network.Grid.ConnectorActive : Assets.Textures.Network.Grid.Connector, position + new Vector2(6f, -23f), SamplerState.None);
						draw(Assets.Textures.Network.Grid.ConnectorCap, position + new Vector2(7f, -24f), SamplerState.Rotate180);
						draw(Assets.Textures.Network.Grid.ConnectorCap, position + new Vector2(-135f, 57f), SamplerState.Rotate90);
						draw(Assets.Textures.Network.Grid.Bridge, position + new Vector2(-51f, 23f), SamplerState.None);
					}
				}
			}
		}
	}

	/// <summary>
	/// Gets the current team that is on this screen.
	/// </summary>
	public Team CurrentTeam()
	{
		// Battle runs alternate sides by order: orders 0 and 2 are recorded as Red, 1 and 3 as
		// Blue. Every other puzzle type is Red.
		if (_sim.GetPuzzleType() == PuzzleType.Battle && _simulationOrder % 2 == 1)
		{
			return Team.Blue;
		}

		return Team.Red;
	}

	/// <summary>
	/// Creates the simulation that is recorded.
	/// </summary>
	private void CreateRecordedSimulation()
	{
		// Drop the exas if the solution holds more than the process host can.
		if (SolutionData.Exas.Count > _sim.Teams[Team.Red].Process.GetCapacity())
		{
			SolutionData.Exas.RemoveAll(a => a != null);
		}

		var results = new Dictionary<Team, IEnumerable<SolutionExa>>();
		// Battle puzzles add the opponent's exas, taken from the stored solution for the same
		// puzzle; other types run only the recorded solution.
		if (Puzzles.Get(SolutionData.GetPuzzleId()).Type != PuzzleType.Battle)
		{
			results.Add(CurrentTeam(), SolutionData.Exas);
		}
		else
		{
			results.Add(CurrentTeam(), SolutionData.Exas);
			results.Add(TeamHelper.GetOpponent(CurrentTeam()), SolutionManager.Get(SolutionData.GetPuzzleId()).Exas);
		}

		// The result replaces the placeholder simulation; the order also picks the team through
		// CurrentTeam.
		_sim = Sim.Create(Puzzles.Get(SolutionData.GetPuzzleId()), _simulationOrder, CurrentTeam(), results);
	}

	/// <summary>
	/// Gets the position of the center of the specified index in the simulation screen's simulation space.
	/// </summary>
	private Vector2 PositionToScreenSpace(Index2 position) => ProjectToScreen(_sim, position) + 0.5f * EditorScreen.TileSize;

	/// <summary>
	/// Gets the position of the specified index in the simulation screen's simulation space without adjusting it to the center.
	/// </summary>
	private Vector2 InternalPositionToScreenSpace(Index2 position) => ProjectToScreen(_sim, position);

	/// <summary>
	/// Gets the position of the specified index in the simulation screen's simulation space.
	/// </summary>
	public static Vector2 ProjectToScreen(Sim sim, Index2 position) => sim.Origin + new Vector2((position.X - position.Y) * 0.5f * EditorScreen.TileSize.X, (position.X + position.Y) * 0.5f * EditorScreen.TileSize.Y);

	/// <summary>
	/// Draws a tint over the given tile.
	/// </summary>
	/// <param name="image">The overlay image to draw over.</param>
	/// <param name="color">The color to tint the image with.</param>
	/// <param name="position">The position to draw on.</param>
	private void DrawTileOverlay(Texture image, Color color, Index2 position)
	{
		// Draws at the tile's projected corner, not its center as PositionToScreenSpace would
		// give.
		SceneRenderer.DrawTextureColored(image, color, InternalPositionToScreenSpace(position));
	}

	/// <summary>
	/// Attempts to find a given entity with the specified ID.
	/// </summary>
	/// <param name="entityID">The Entity ID of the entity we are trying to find.</param>
	/// <returns>If the entity was found, a reference to the entity; otherwise nothing.</returns>
	public Maybe<SimEntity> FindEntity(EntityID entityID)
	{
		// Exas are looked up only among live entities. Files fall back to the simulation's
		// Reserve. Any other kind throws.
		if (entityID.Type == EntityKind.Exa)
		{
			return Utility.FindFirst(_sim.Entities, x => x.GetId() == entityID);
		}

		if (entityID.Type == EntityKind.File)
		{
			Maybe<SimEntity> entity = Utility.FindFirst(_sim.Entities, x => x.GetId() == entityID);
			if (!entity.HasValue())
			{
				return Utility.FindFirst(_sim.Reserve, x => x.GetId() == entityID);
			}

			return entity;
		}

		throw new InvalidStateException(StringLookup.Get(-1969045864));
	}

	/// <summary>
	/// Ends this screen.
	/// </summary>
	private void Close()
	{
		// An unfinished recording is aborted; a finished one was already written in Draw.
		if (!_isFinished)
		{
			_gifMovie.Abort();
		}

		SoundPlayer.Play(Assets.Sounds.Close, 1f);
		GameLogic.Current.ReturnToEditor();
	}

	/// <summary>
	/// Builds a color lookup table for every WEBP file in the vignette directory.
	/// </summary>
	public static void BakeColorLookupTables()
	{
		// A weighted squared RGB distance: the red and blue weights shift with the mean red, and
		// green counts 4 times. The mean uses integer division, so reds of 201 and 100 average to
		// 150.
		Func<int, int, int, int, int, int, float> calculateDelta = (r1, g1, b1, r2, g2, b2) =>
		{
			float averageRed = (r1 + r2) / 2;
			float redDelta = r1 - r2;
			float greenDelta = g1 - g2;
			float blueDelta = b1 - b2;
			return (2f + averageRed / 256f) * redDelta * redDelta + 4f * greenDelta * greenDelta + (2f + (256f - averageRed) / 256f) * blueDelta * blueDelta;
		};
		// Each .webp file in the folder gets a sibling file with the extension changed to gif,
		// holding its palette and its lookup table.
		var files = Directory.EnumerateFiles(@"C:\Users\Casey\OneDrive\Explorer\problems\Burbank\Burbank\vignettes", @"*.webp");
		foreach (string file in files)
		{
			PixelImage image = Renderer.LoadImage(file, false).GetValue();

			int nextPaletteIndex = 0;
			var paletteDictionary = new Dictionary<Tuple<byte, byte, byte>, int>();
			bool isPaletteFull = false;
			// Collects distinct RGB colors column by column and numbers them in order of first
			// appearance. Alpha is ignored, and collection stops at 256 colors, so colors found
			// after that are left out.
			for (int i = 0; i < image.Width() && !isPaletteFull; i++)
			{
				for (int j = 0; j < image.Height() && !isPaletteFull; j++)
				{
					PackedColor pixel = image.GetPixel(i, j);
					var key = new Tuple<byte, byte, byte>(pixel.R, pixel.G, pixel.B);
					if (!paletteDictionary.ContainsKey(key))
					{
						paletteDictionary[key] = nextPaletteIndex;
						nextPaletteIndex++;

						// There are too many colors; stop collecting.
						if (paletteDictionary.Count == 256)
						{
							isPaletteFull = true;
						}
					}
				}
			}

			// 768 bytes of RGB triples in palette order; slots past the collected colors stay 0.
			var paletteBytes = new byte[256 * 3];
			foreach (var item in paletteDictionary)
			{
				paletteBytes[item.Value * 3] = item.Key.Item1;
				paletteBytes[item.Value * 3 + 1] = item.Key.Item2;
				paletteBytes[item.Value * 3 + 2] = item.Key.Item3;
			}

			// One entry per 7-bit RGB cell, 128^3 = 2,097,152 in all. Cell (x, y, z) stands for
			// the color (2x, 2y, 2z) and sits at x + 128y + 16384z, so color (10, 20, 30) is cell
			// (5, 10, 15) at index 247045.
			byte[] lookupTable = new byte[128 * 128 * 128];
			for (int x = 0; x < 128; x++)
			{
				for (int y = 0; y < 128; y++)
				{
					for (int z = 0; z < 128; z++)
					{
						// Find the palette color closest to this color.
						int closestIndex = 0;
						float lowestDelta = calculateDelta(x * 2, y * 2, z * 2, paletteBytes[0], paletteBytes[1], paletteBytes[2]);
						// A linear search over all 256 slots keeps the first lowest distance, so
						// ties go to the lower index.
						for (int i = 1; i < 256; i++)
						{
							float thisDelta = calculateDelta(x * 2, y * 2, z * 2, paletteBytes[i * 3], paletteBytes[i * 3 + 1], paletteBytes[i * 3 + 2]);
							if (thisDelta < lowestDelta)
							{
								closestIndex = i;
								lowestDelta = thisDelta;
							}
						}

						lookupTable[x + y * 128 + z * 128 * 128] = (byte)closestIndex;
					}
				}
			}

			// The file holds the raw 768-byte palette followed by the zlib-compressed table.
			using (BinaryWriter writer = new BinaryWriter(File.Create(Path.ChangeExtension(file, @"gif"))))
			{
				writer.Write(paletteBytes);
				writer.Write(Ionic.Zlib.ZlibStream.CompressBuffer(lookupTable));
			}
		}
	}

	/// <summary>
	/// Draws a file icon.
	/// </summary>
	/// <param name="puzzle">The puzzle being recorded.</param>
	/// <param name="file">The file to draw.</param>
	/// <param name="position">The position to draw at.</param>
	/// <param name="scale">The scale of the icon.</param>
	/// <param name="highlight">The highlight amount.</param>
	private void DrawFile(Puzzle puzzle, SimFile file, Vector2 position, float scale, float highlight)
	{
		Texture background;
		Color color;
		// Own and global files use the own-file look, opponent files the opponent look, and
		// variant 1 files on OpticalNetwork a special icon; all other files use the puzzle's file
		// texture and color.
		if (file.Team == CurrentTeam() || file.IsGlobal())
		{
			background = Assets.Textures.Network.Versus.OwnFile;
			color = Color.FromHex(0xE99533);
		}
		else if (file.Team == TeamHelper.GetOpponent(CurrentTeam()))
		{
			background = Assets.Textures.Network.Solo.OpponentFile;
			color = Color.FromHex(0x31D7F3);
		}
		else if (SolutionData.GetPuzzleId() == Puzzles.OpticalNetwork && file.Variant == 1)
		{
			background = Assets.Textures.Network.Optical.FileIcon;
			color = Color.FromHex(0xC1DF8E);
		}
		else
		{
			background = puzzle.FileTexture;
			color = puzzle.FileColor;
		}

		// A highlight of 0 keeps the color, and 1 turns it fully white.
		color = Color.Lerp(color, Color.White, highlight);
		Texture icon;
		// Global files, and files with 400 or more entries in total or for the current team, show
		// the large-file icon.
		if (file.IsGlobal() || file.Contents.Count() >= 400)
		{
			icon = Assets.Textures.Files.LargeFile;
		}
		else if (file.Contents.CountFor(CurrentTeam()) >= 400)
		{
			icon = Assets.Textures.Files.LargeFile;
		}
		else
		{
			icon = file.Icon;
		}

		SceneRenderer.State().Parameters.Y = highlight;
		SceneRenderer.DrawScaled(background, Color.White, position, background.Size * scale);
		SceneRenderer.State().Parameters.Y = 0f;
		SceneRenderer.DrawScaled(icon, color, position + new Vector2(23f, 17f) * scale, icon.Size * scale);
		// The overlay goes only on files drawn with the puzzle's own file texture.
		if (SolutionData.GetPuzzleId() == Puzzles.OverlayFiles && background == puzzle.FileTexture)
		{
			SceneRenderer.DrawScaled(Assets.Textures.Network.Overlays.File, Color.White, position, Assets.Textures.Network.Overlays.File.Size * scale);
		}
	}

	/// <summary>
	/// Shortens a host label to its last 30 characters and to the width of the label area.
	/// </summary>
	private static string FitText(string text)
	{
		// Keeps the end of the text: first the last 30 characters, then leading characters are
		// dropped one at a time until the text measures 250 or less. A 40-character label loses
		// its first 10 before any measuring.
		if (text.Length > 30)
		{
			text = text.Substring(text.Length - 30);
		}

		while (SceneRenderer.MeasureText(text, Vector2.Zero, Assets.Fonts.HostLabel, TextAlignment.Left, 1f, 0.6f, float.MaxValue, float.MaxValue).Width > 250f)
		{
			text = text.Substring(1);
		}

		return text;
	}

	/// <summary>
	/// Moves the corner of a thick line so that it joins the neighboring segment.
	/// </summary>
	private static void MiterCorner(Vector2 corner, Vector2 other, Vector2 neighbor, Vector2 widen, out Vector2 outer, out Vector2 inner)
	{
		Vector2 offset;
		// A positive dot product means the neighbor lies within 90 degrees of the segment's far
		// end, as seen from the corner. The corner then moves only along X by |widen|² / widen.X;
		// otherwise it moves only along Y by |widen|² / widen.Y. For widen (3, 4), the X case
		// gives an offset of 25 / 3, about 8.33.
		if (Vector2.Dot((other - corner).Normalized(), (neighbor - corner).Normalized()) > 0f)
		{
			double angle = Math.Atan2(widen.Y, widen.X);
			offset = new Vector2(widen.Length() / (float)Math.Cos(angle), 0f);
		}
		else
		{
			double angle = Math.Atan2(widen.X, widen.Y);
			offset = new Vector2(0f, widen.Length() / (float)Math.Cos(angle));
		}

		outer = corner + offset;
		inner = corner - offset;
	}

	/// <summary>
	/// Creates a vertex of a line quad.
	/// </summary>
	private static MeshVertex Vertex(Vector2 position, float u, float v, Vector2 parameters, PackedColor color)
	{
		// A flat vertex at z 0 with a zero normal; the parameters and color pass through
		// unchanged.
		return new MeshVertex(position.ToVector3(0f), Vector3.Zero, new Vector2(u, v), parameters, color);
	}

	/// <summary>
	/// Draws a line of text.
	/// </summary>
	private static void DrawLabel(string text, Vector2 position, TextFont font, Color color, TextAlignment alignment = TextAlignment.Center, float limit = float.MaxValue)
	{
		// Only the text, position, font, color, alignment and width limit vary; every other
		// argument is fixed, including the scale of 1 and the 0.6 that follows it.
		SceneRenderer.DrawText(text, position, font, color, alignment, 1f, 0.6f, float.MaxValue, limit, 0, default(Color), int.MaxValue, null, 0f, default(Color), false, true);
	}

	/// <summary>
	/// Draws a line of text with the given transform.
	/// </summary>
	private static void DrawTransformedLabel(string text, Vector2 position, TextFont font, Color color, Matrix4 transform, TextAlignment alignment = TextAlignment.Center, float limit = float.MaxValue)
	{
		SceneRenderer.DrawTransformedText(text, position, font, color, alignment, 1f, 0.6f, float.MaxValue, limit, 0, default(Color), int.MaxValue, transform, 0f, default(Color), false, true);
	}
}
