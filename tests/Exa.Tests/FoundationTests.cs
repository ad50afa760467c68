/*
 * Checks the small value types and helpers the rest of the program builds on, each test building
 * its values directly with no GameLogic or files. The private static check helpers of
 * RegressionChecks are reached through reflection, so their failures arrive wrapped in
 * TargetInvocationException and the real type is read from InnerException. The last test runs a
 * Jint engine to see what a host callback receives from JavaScript, and what ValueWrapper reports
 * about a value it holds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jint;
using Jint.Native;
using Xunit;

public class FoundationTests
{
    [Fact]
    public void RegressionChecksPassAndTheirChecksFailOnAWrongValue()
    {
        // Every built-in regression check must pass before the helpers are shown to fail on wrong
        // input.
        RegressionChecks.RunAllChecks();
        // Both helpers are private and static, so both binding flags are needed; a rename makes
        // GetMethod return null and the Invoke below throw NullReferenceException instead.
        MethodInfo checkEqual = typeof(RegressionChecks).GetMethod("CheckEqual", BindingFlags.NonPublic | BindingFlags.Static);
        MethodInfo check = typeof(RegressionChecks).GetMethod("Check", BindingFlags.NonPublic | BindingFlags.Static);
        // The Swizzle result is compared with a value it must not equal, so CheckEqual has to
        // throw InvalidStateException.
        var wrongSwizzle = Assert.Throws<TargetInvocationException>(() => checkEqual.Invoke(null, new object[] { Sim.Swizzle(3456, 321), 654 }));
        Assert.IsType<InvalidStateException>(wrongSwizzle.InnerException);
        var writer = new ByteWriter();
        writer.WriteInt(4);
        // The int written as 4 is read back and compared with 5, so Check gets false and must
        // throw.
        var wrongRead = Assert.Throws<TargetInvocationException>(() => check.Invoke(null, new object[] { 5 == new ByteReader(writer.ToArray()).ReadInt() }));
        Assert.IsType<InvalidStateException>(wrongRead.InnerException);
    }

    [Fact]
    public void ExaValueComparesIntsAndStringsByTheirOwnRules()
    {
        Assert.True(new ExaValue(5).EqualsValue(5));
        // An int and a string never match, even with the same text, and a default ExaValue does
        // not equal another default one.
        Assert.False(new ExaValue(5).EqualsValue("5"));
        Assert.False(default(ExaValue).EqualsValue(default(ExaValue)));
        Assert.True(new ExaValue(2).IsLessThan(3));
        Assert.True(new ExaValue("b").IsGreaterThan("a"));
        // Ordering across kinds is false both ways, so 2 is neither less than "3" nor greater than
        // "1".
        Assert.False(new ExaValue(2).IsLessThan("3"));
        Assert.False(new ExaValue(2).IsGreaterThan("1"));
        // Only int zero is falsy here: -1 and the empty string both count as true.
        Assert.False(new ExaValue(0).IsTruthy());
        Assert.True(new ExaValue(-1).IsTruthy());
        Assert.True(new ExaValue("").IsTruthy());
        Assert.True(ExaValue.AreListsEqual(new[] { 1, 2 }.ToExaValues(), new[] { 1, 2 }.ToExaValues()));
        // List equality applies the same per-element rule, so [1] and ["1"] differ.
        Assert.False(ExaValue.AreListsEqual(new[] { 1 }.ToExaValues(), new[] { "1" }.ToExaValues()));
    }

    [Fact]
    public void ExaValueDisplayDropsEscapeCharactersUnlessAskedToKeepThem()
    {
        var value = new ExaValue("A\\-B");
        // Display drops the backslash escape unless asked to keep it, and a negative int keeps its
        // minus sign.
        Assert.Equal("A-B", value.ToDisplayString(false));
        Assert.Equal("A\\-B", value.ToDisplayString(true));
        Assert.Equal("-12", new ExaValue(-12).ToDisplayString(false));
    }

    [Fact]
    public void EntityIdsMatchExasByNumberAndFilesByHostAndNumber()
    {
        // Exa ids match on number alone, so a host name on one side does not matter, but an Exa
        // never matches a movable file with the same number.
        Assert.True(EntityID.Exa(3) == new EntityID(EntityKind.Exa, "host", 3));
        Assert.False(EntityID.Exa(3) == EntityID.MovableFile(3));
        Assert.True(EntityID.ImmovableFile("a", 1) == EntityID.ImmovableFile("a", 1));
        // Immovable files match only when host and number both agree, and equal ids give equal
        // hash codes, so they behave as dictionary keys.
        Assert.True(EntityID.ImmovableFile("a", 1) != EntityID.ImmovableFile("b", 1));
        Assert.True(EntityID.MovableFile(1) != EntityID.ImmovableFile("a", 1));
        Assert.True(EntityID.MovableFile(2).Equals(EntityID.MovableFile(2)));
        Assert.Equal(EntityID.ImmovableFile("a", 1).GetHashCode(), EntityID.ImmovableFile("a", 1).GetHashCode());
    }

    [Fact]
    public void DisplayRanksOrderByTierThenOrder()
    {
        var ranks = new List<EntityDisplayRank> { new EntityDisplayRank(2, 0), new EntityDisplayRank(1, 5), new EntityDisplayRank(1, 2) };
        // Sorting is ascending by tier and then by order: (1,2), (1,5), (2,0) gives orders 2, 5,
        // 0.
        ranks.Sort();
        Assert.Equal(new[] { 2, 5, 0 }, ranks.ConvertAll(r => r.Order));
        Assert.True(new EntityDisplayRank(EntityDisplayRank.DefaultRank, 0).IsAtOrAboveThreshold());
        // 8999 sits below the threshold, while DefaultRank is at or above it.
        Assert.False(new EntityDisplayRank(8999, 0).IsAtOrAboveThreshold());
    }

    [Fact]
    public void DiffReportEntriesAnswerOnlyForTheirOwnKind()
    {
        var wrong = DiffReportEntry.FileHasWrongContents(null, null, new ExaValue[] { 1 });
        Assert.True(wrong.IsFileWithWrongContents());
        // Each entry answers true only to its own kind's predicate.
        Assert.False(wrong.IsFileCorrect() || wrong.IsFileAllowed() || wrong.IsFileMissing() || wrong.IsFileThatShouldNotExist() || wrong.IsExaCorrect() || wrong.IsExaThatShouldNotExist());
        Assert.Equal(1, wrong.GetFileHasWrongContentsFields().DesiredContents[0].IntValue);
        // Asking for another kind's fields throws InvalidOperationException rather than returning
        // empty fields.
        Assert.Throws<InvalidOperationException>(() => wrong.GetFileIsCorrectFields());
        Assert.True(DiffReportEntry.FileIsCorrect(null, null).IsFileCorrect());
        Assert.True(DiffReportEntry.FileIsAllowed(null, null).IsFileAllowed());
        Assert.True(DiffReportEntry.FileIsMissing(null, null).IsFileMissing());
        Assert.True(DiffReportEntry.FileShouldNotExist(null, null).IsFileThatShouldNotExist());
        Assert.True(DiffReportEntry.ExaIsCorrect(null).IsExaCorrect());
        Assert.True(DiffReportEntry.ExaShouldNotExist(null).IsExaThatShouldNotExist());

        var seen = new List<string>();
        // Each If method runs its handler only for the matching kind and returns the entry, so the
        // chain records just "wrong".
        wrong.IfFileIsCorrect(_ => seen.Add("correct")).IfFileHasWrongContents(_ => seen.Add("wrong")).IfExaIsCorrect(_ => seen.Add("exa"));
        // Match takes one handler per kind, the third being the missing-file one; null is passed
        // for the rest because only the matching handler is called.
        DiffReportEntry.FileIsMissing(null, null).Match(null, null, _ => seen.Add("missing"), null, null, null, null);
        Assert.Equal(new[] { "wrong", "missing" }, seen);
    }

    [Fact]
    public void ARestrictionHidesDisablesAndPausesAScopeAndNoneKeepsItsParents()
    {
        // The parent is hidden but enabled and selectable, so the child's results show which
        // values come from the parent.
        var parent = new RenderScope(null, null) { IsVisible = false, IsEnabled = true, IsSelectable = true };
        var child = new RenderScope(parent, null);
        // With false the child takes its parent's values and is not paused; with true it is
        // hidden, disabled, unselectable and paused whatever the parent says.
        child.ApplyFullRestriction(false);
        Assert.Equal((false, true, true, false), (child.IsVisible, child.IsEnabled, child.IsSelectable, child.IsPaused));
        child.ApplyFullRestriction(true);
        Assert.Equal((false, false, false, true), (child.IsVisible, child.IsEnabled, child.IsSelectable, child.IsPaused));
        // A partial restriction of false re-enables and unpauses the child.
        child.ApplyPartialRestriction(false);
        Assert.Equal((true, false), (child.IsEnabled, child.IsPaused));
    }

    [Fact]
    public void GeneralExtensionsSliceReadAndStack()
    {
        // Slice clamps an end past the string to its length, yet a start past the length throws.
        Assert.Equal("cdef", "abcdef".Slice(2, 10));
        Assert.Throws<ArgumentOutOfRangeException>(() => "abc".Slice(4, 10));
        // SafeCharAt returns '\0' on either side of the range instead of throwing.
        Assert.Equal('\0', "abc".SafeCharAt(3));
        Assert.Equal('\0', "abc".SafeCharAt(-1));
        Assert.Equal('c', "abc".SafeCharAt(2));
        var list = new List<int>();
        // Push and Pop use the list's end as the top of a stack, and Pop on an empty list throws.
        list.Push(1);
        list.Push(2);
        Assert.Equal(2, list.Pop());
        Assert.Equal(new[] { 1 }, list);
        Assert.Throws<ArgumentOutOfRangeException>(() => new List<int>().Pop());
    }

    [Fact]
    public void Color4ScalesBytesAndExtrapolatesLerp()
    {
        // Bytes are divided by 255: 255 gives 1 and 51 gives 0.2.
        Color4 color = Color4.FromBytes(255, 0, 51, 128);
        Assert.Equal(1f, color.Red);
        Assert.Equal(0.2f, color.Blue, 3);
        // Lerp is a + (b - a) t with no clamping: 0.2 + 0.4 * 0.5 = 0.4, and t = 2 reaches 2.
        Assert.Equal(0.4f, Color4.Lerp(new Color4(0.2f, 0f, 0f, 0f), new Color4(0.6f, 1f, 0f, 0f), 0.5f).Red, 5);
        Assert.Equal(2f, Color4.Lerp(new Color4(0f, 0f, 0f, 0f), new Color4(1f, 0f, 0f, 0f), 2f).Red, 5);
    }

    [Fact]
    public void StreamCipherIsRepeatableKeyedAndInPlace()
    {
        byte[] key = { 1, 2, 3 };
        byte[] data = { 10, 20, 30, 40, 50 };
        // Each call gets a clone because the cipher works on the array it is given.
        byte[] first = StreamCipher.ScrambleBytes(key, (byte[])data.Clone());
        Assert.Equal(first, StreamCipher.ScrambleBytes(key, (byte[])data.Clone()));
        // Changing one key byte changes the output, so every byte of the key is shown to count.
        Assert.NotEqual(first, StreamCipher.ScrambleBytes(new byte[] { 1, 9, 3 }, (byte[])data.Clone()));
        byte[] inPlace = (byte[])data.Clone();
        // The returned array is the one passed in, now changed.
        Assert.Same(inPlace, StreamCipher.ScrambleBytes(key, inPlace));
        Assert.NotEqual(data, inPlace);
    }

    [Fact]
    public void ScriptCallbacksGetThisAndTheFirstArgument()
    {
        var engine = new Engine();
        JsValue seenThis = null;
        JsValue seenArgument = null;
        // ActionFunction hands the callback the JavaScript this and the first argument.
        engine.SetValue("notify", new ActionFunction(engine, (self, argument) => { seenThis = self; seenArgument = argument; }));
        engine.Execute("var target = { name: 'x', notify: notify }; var result = target.notify(42);");
        Assert.Equal("x", seenThis.AsObject().Get("name").AsString());
        Assert.Equal(42, seenArgument.AsNumber());
        // The callback returns nothing, so the script sees undefined.
        Assert.True(engine.GetValue("result").IsUndefined());

        var wrapper = new ValueWrapper(engine);
        wrapper.SetValue(new JsValue(7));
        // ValueWrapper hands back the value it was given, reports itself as an Object, and its
        // Class is the looked-up string for that id.
        Assert.Equal(7, ((IValueHolder)wrapper).GetTarget().AsNumber());
        Assert.Equal(ValueKind.Object, ((IValueHolder)wrapper).GetKind());
        Assert.Equal(StringLookup.Get(-1969071380), wrapper.Class);
    }
}
