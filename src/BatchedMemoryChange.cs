using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class BatchedMemoryChange
{
    public BatchedMemoryChange(Label label, ExaValue value, SimExa exa)
    {
        throw new NotImplementedException();
    }
}
