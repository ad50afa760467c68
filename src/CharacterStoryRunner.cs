using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class CharacterStoryRunner
{
    public ExaValue ReadWordLabel(Label label, bool a, bool showEntLabels, bool b) => throw new NotImplementedException();
}
