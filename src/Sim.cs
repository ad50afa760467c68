using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class Sim
{
    /// <summary>
    /// Digit swizzle: each digit of the mask, ones first, picks the digit of the value at that
    /// place (1 = ones, up to 4); 0 or a digit over 4 gives 0. The sign is the product of both
    /// signs. mgk(3456, 321) is 456 and mgk(3456, 123) is 654.
    /// </summary>
    public static int mgk(int value, int mask)
    {
        int result = 0;
        int place = 1;
        for (int position = 1; position <= 4; position++)
        {
            int pick = Digit(mask, position);
            if (pick >= 1 && pick <= 4)
            {
                result += Digit(value, pick) * place;
            }
            place *= 10;
        }
        return Math.Sign(value) * Math.Sign(mask) * result;
    }

    public static bool CanSteal(SimExa thief, SimExa owner) => throw new NotImplementedException();

    public static void WakeJustExa(SimExa exa, int timeout) => throw new NotImplementedException();

    /// <summary>
    /// The decimal digit of value at position, 1 being the ones. The sign is ignored.
    /// </summary>
    public static int Digit(int value, int position)
    {
        int number = Math.Abs(value);
        for (int i = 1; i < position; i++)
        {
            number /= 10;
        }
        return number % 10;
    }

    public static Sim Create(Puzzle puzzle, int order, Team team, Dictionary<Team, IEnumerable<SolutionExa>> solutions) => throw new NotImplementedException();

    public bool io;

    public bool IsTimeUp;

    public List<SimEntity> Entities;

    public List<SimEntity> Reserve;

    public List<StandaloneAnimation> StandaloneAnimations;

    public List<MessageAnimation> MessageAnimations;

    public List<SimHost> Hosts;

    public List<SimBackground> SpecialBackgrounds;

    public List<Tuple<string, Color, Vector2, Matrix4>> Labels;

    public Dictionary<Team, SimTeam> Teams;

    public float ScrollOffset;

    public bool DoesGlobalActionWheelHaveNoTriggers;

    public Vector2 GlobalActionOffset;

    public Vector2 Origin;

    public bool IsOver() => throw new NotImplementedException();

    public SimScenario GetScenario() => throw new NotImplementedException();

    public StepResult Step() => throw new NotImplementedException();

    public bool IsDestroyed(EntityID id) => throw new NotImplementedException();

    public PuzzleType GetPuzzleType() => throw new NotImplementedException();
}
