using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SimHost
{
    public bool story;

    public IEnumerable<Label> vars;

    public Texture Texture;

    public Range2 Bounds;

    public Vector2 TextureOffset;

    public bool IsFlipped;

    public LocString Title;

    public IEnumerable<SimHostLink> Links;

    public string Name;

    public HostLabelSide LabelSide;

    public List<HostSprite> Sprites;

    public Color LabelColor;

    public Vector2 LabelOffset;

    public bool IsCompact;

    public Vector2 DrawOffset;

    public List<SimRegister> Registers;

    public bool IsVertical;

    public bool IsHidden;

    public bool IsVisible(bool a) => throw new NotImplementedException();

    public IEnumerable<SimEntity> GetEntities() => throw new NotImplementedException();

    public int GetCapacity() => throw new NotImplementedException();
}
