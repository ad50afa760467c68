/// <summary>
/// Stand-in for the game's art, sounds, music, fonts and shaders: every entry is a blank
/// placeholder. Each texture has the size that the screens' layout expects; the voice arrays hold
/// one placeholder sound per counted line of src/Data/Campaigns.txt.
/// </summary>
public static class Assets
{
    public static class Music
    {
        public static readonly Item Default = new Item();
    }
    public static class Shaders
    {
        public static readonly Shader Downscale = new Shader();
    }
    public static class Fonts
    {
        public static readonly TextFont Default = new TextFont(24f);
        public static readonly TextFont Dialogue = new TextFont(24f);
        public static readonly TextFont Nameplate = new TextFont(24f);
        public static readonly TextFont TerminalButton = new TextFont(24f);
        public static readonly TextFont TerminalDialogue = new TextFont(24f);
        public static readonly TextFont TerminalChoice = new TextFont(24f);
        public static readonly TextFont TerminalDialogueRed = new TextFont(24f);
        public static readonly TextFont BitFont = new TextFont(24f);
        public static readonly TextFont Numeral = new TextFont(24f);
        public static readonly TextFont Medium = new TextFont(24f);
        public static readonly TextFont Small = new TextFont(24f);
        public static readonly TextFont Subheader = new TextFont(24f);
        public static readonly TextFont PixelSmall12 = new TextFont(24f);
        public static readonly TextFont HostLabel = new TextFont(24f);
        public static readonly TextFont Tiny = new TextFont(24f);
        public static readonly TextFont TinyWide = new TextFont(24f);
        public static readonly TextFont Notice = new TextFont(24f);
    }
    public static class Sounds
    {
        public static readonly Sound Click = new Sound();
        public static readonly Sound Leaving = new Sound();
        public static readonly Sound Arriving = new Sound();
        public static readonly Sound TerminalNextLine = new Sound();
        public static readonly Sound TerminalCrash = new Sound();
        public static readonly Sound TerminalNextLinePlayer = new Sound();
        public static readonly Sound TerminalChoiceSelect = new Sound();
        public static readonly Sound Close = new Sound();

        public static class VignetteVoices
        {
            public static readonly Sound[] Voices01 = Voices(3);
            public static readonly Sound[] Voices02 = Voices(8);
            public static readonly Sound[] Voices03 = Voices(2);
            public static readonly Sound[] Voices04 = Voices(8);
            public static readonly Sound[] Voices05 = Voices(8);
            public static readonly Sound[] Voices06 = Voices(8);
            public static readonly Sound[] Voices07 = Voices(8);
            public static readonly Sound[] Voices08 = Voices(8);
            public static readonly Sound[] Voices09 = Voices(8);
            public static readonly Sound[] Voices10 = Voices(8);
            public static readonly Sound[] Voices11 = Voices(8);
        }

        public static class VoiceLines
        {
            public static readonly Sound[] Vignette1 = Voices(8);
            public static readonly Sound[] Vignette2 = Voices(8);
            public static readonly Sound[] Vignette3 = Voices(8);
            public static readonly Sound[] Vignette4 = Voices(8);
            public static readonly Sound[] Vignette5 = Voices(8);
            public static readonly Sound[] Vignette6 = Voices(8);
            public static readonly Sound[] Vignette7 = Voices(4);
        }
    }
    public static class Textures
    {
        public static readonly Texture Missing = Blank(64, 64);

        public static class Pause
        {
            public static readonly Texture Background = Blank(246, 266);
            public static readonly Texture Title = Blank(64, 64);
            public static readonly Texture Button = Blank(220, 45);
            public static readonly Texture ButtonHover = Blank(220, 45);
        }

        public static class Vignette
        {
            public static readonly Texture Portrait1 = Blank(64, 64);
            public static readonly Texture Portrait2 = Blank(64, 64);
            public static readonly Texture Portrait3 = Blank(64, 64);
            public static readonly Texture Portrait4 = Blank(64, 64);
            public static readonly Texture Portrait5 = Blank(64, 64);
            public static readonly Texture Portrait6 = Blank(64, 64);
            public static readonly Texture Portrait7 = Blank(64, 64);
            public static readonly Texture Background = Blank(3840, 2160);
            public static readonly Texture Glitch = Blank(64, 64);
            public static readonly Texture FadeOverlay = Blank(3840, 2160);
            public static readonly Texture PortraitFrame = Blank(2400, 400);
            public static readonly Texture NameTag = Blank(300, 40);
            public static readonly Texture NameTagEmpty = Blank(64, 64);
            public static readonly Texture ArrowIndicator = Blank(64, 64);
        }

        public static class Terminal
        {
            public static readonly Texture BlackScreen = Blank(64, 64);
            public static readonly Texture ButtonAvailable = Blank(400, 50);
            public static readonly Texture ButtonDisabled = Blank(400, 50);
            public static readonly Texture ButtonHover = Blank(400, 50);
            public static readonly Texture ButtonLocked = Blank(400, 50);
            public static readonly Texture CaptionSpeaker = Blank(64, 64);
            public static readonly Texture CaretWhite = Blank(64, 64);
            public static readonly Texture ChoiceHoverOutline = Blank(64, 64);
            public static readonly Texture ChoiceMarker = Blank(64, 64);
            public static readonly Texture CrashBackground = Blank(64, 64);
            public static readonly Texture Ember2Background = Blank(64, 64);
            public static readonly Texture Ember2Overlay = Blank(64, 64);
            public static readonly Texture Oscilloscope = Blank(64, 64);
            public static readonly Texture Panel = Blank(64, 64);
            public static readonly Texture RedOscilloscope = Blank(64, 64);
            public static readonly Texture RedScanline = Blank(64, 64);
            public static readonly Texture RedScanlineSlow = Blank(64, 64);
            public static readonly Texture RedScanlineStandard = Blank(64, 64);
            public static readonly Texture RedScanlineToggle = Blank(64, 64);
            public static readonly Texture Scanline = Blank(64, 64);
            public static readonly Texture ScanlineBright = Blank(64, 64);
            public static readonly Texture ScanlineLeft = Blank(64, 64);
            public static readonly Texture ScanlineRight = Blank(64, 64);
            public static readonly Texture ScanlineSlow = Blank(64, 64);
            public static readonly Texture ScanlineStandard = Blank(64, 64);
            public static readonly Texture ScanlineToggle = Blank(64, 64);
            public static readonly Texture Title = Blank(64, 64);
        }

        public static class Dlc
        {
            public static readonly Texture Background = Blank(64, 64);
        }

        public static class Common
        {
            public static readonly Texture CaretBlack = Blank(64, 64);
        }

        public static class Interface
        {
            public static readonly Texture GifBackground = Blank(800, 560);
            public static readonly Texture LockIcon = Blank(64, 64);
        }

        public static class Screens
        {
            public static readonly Texture GifFrame = Blank(1600, 1300);
        }

        public static class Files
        {
            public static readonly Texture LargeFile = Blank(64, 64);
            public static readonly Texture SmallFile = Blank(64, 64);
        }

        public static class Exa
        {
            public static readonly Texture HeldFileShadow = Blank(64, 64);
            public static readonly Texture OwnCrashEyes = Blank(64, 64);
            public static readonly Texture OwnEyes = Blank(64, 64);
            public static readonly Texture OtherCrashEyes = Blank(64, 64);
            public static readonly Texture OtherEyes = Blank(64, 64);
            public static readonly Texture[] OwnHeads = Frames(10);
            public static readonly Texture[] OtherHeads = Frames(10);

            public static class Effects
            {
                public static readonly Texture[] Trail = Frames(12);
                public static readonly Texture[] Spawn = Frames(10);
                public static readonly Texture[] Despawn = Frames(10);
                public static readonly Texture Message = Blank(64, 64);
            }
        }

        public static class Network
        {
            public static readonly Texture FileShadow = Blank(64, 64);
            public static readonly Texture LinkMarker = Blank(64, 64);
            public static readonly Texture WheelOutline = Blank(64, 64);

            public static class Grid
            {
                public static readonly Texture StationLong = Blank(64, 64);
                public static readonly Texture StationShort = Blank(64, 64);
                public static readonly Texture ProcessRing = Blank(64, 64);
                public static readonly Texture Cell = Blank(64, 64);
                public static readonly Texture Edge = Blank(64, 64);
                public static readonly Texture ConnectorActive = Blank(64, 64);
                public static readonly Texture Connector = Blank(64, 64);
                public static readonly Texture ConnectorCap = Blank(64, 64);
                public static readonly Texture Bridge = Blank(64, 64);
            }

            public static class Optical
            {
                public static readonly Texture Splitter = Blank(64, 64);
                public static readonly Texture Merger = Blank(64, 64);
                public static readonly Texture OutputSplit = Blank(64, 64);
                public static readonly Texture FileIcon = Blank(64, 64);
            }

            public static class Highlights
            {
                public static readonly Texture Link = Blank(64, 64);
                public static readonly Texture Tile = Blank(64, 64);
            }

            public static class Labels
            {
                public static readonly Texture RegisterTag = Blank(64, 64);
            }

            public static class Nexus
            {
                public static readonly Texture ExitPointer = Blank(64, 64);
            }

            public static class Icons
            {
                public static readonly Texture TargetTick = Blank(64, 64);
            }

            public static class Animations
            {
                public static class Signal
                {
                    public static readonly Texture[] Exit = Frames(10);
                }
            }

            public static class Versus
            {
                public static readonly Texture RedStation = Blank(64, 64);
                public static readonly Texture Timer = Blank(64, 64);
                public static readonly Texture BlueStation = Blank(64, 64);
                public static readonly Texture OwnFile = Blank(64, 64);
            }

            public static class Solo
            {
                public static readonly Texture RedStation = Blank(64, 64);
                public static readonly Texture BlueStation = Blank(64, 64);
                public static readonly Texture OpponentFile = Blank(64, 64);
            }

            public static class Overlays
            {
                public static readonly Texture File = Blank(64, 64);
            }
        }
    }

    private static Texture Blank(int width, int height) => new Texture(width, height);

    private static Texture[] Frames(int count)
    {
        var frames = new Texture[count];
        for (int i = 0; i < count; i++)
        {
            frames[i] = Blank(64, 64);
        }
        return frames;
    }

    private static Sound[] Voices(int count)
    {
        var sounds = new Sound[count];
        for (int i = 0; i < count; i++)
        {
            sounds[i] = new Sound();
        }
        return sounds;
    }
}
