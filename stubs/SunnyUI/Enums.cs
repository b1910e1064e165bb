// Stand-in for the SunnyUI control set, written for this project; not the real library.
using System;

namespace Sunny.UI
{
    public enum UIStyle
    {
        Custom,
        Blue,
        Gray
    }

    [Flags]
    public enum UICornerRadiusSides
    {
        None = 0,
        LeftTop = 1,
        RightTop = 2,
        RightBottom = 4,
        LeftBottom = 8,
        All = LeftTop | RightTop | RightBottom | LeftBottom
    }

    public enum UIMenuStyle
    {
        Custom
    }

    public enum UIOrient
    {
        Vertical
    }

    public enum UITopAlignment
    {
        Bottom
    }

    public enum UILeftAlignment
    {
        Right
    }
}
