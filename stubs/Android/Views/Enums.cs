// Stand-in for the Android.Views enums of Mono.Android (values as the platform defines them).
namespace Android.Views;

public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

[Flags]
public enum GravityFlags
{
    NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17,
    Top = 48, Bottom = 80, Start = 8388611, End = 8388613
}

public enum LayerType { None = 0, Software = 1, Hardware = 2 }

public enum Keycode { Back = 4, Enter = 66, Menu = 82 }

/// <summary>
/// Only Down and Up exist here; the platform's KeyEventActions also has Multiple.
/// </summary>
public enum KeyEventActions { Down = 0, Up = 1 }

public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

public enum OverScrollMode { Always = 0, IfContentScrolls = 1, Never = 2 }

[Flags]
public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, StateAlwaysVisible = 5, AdjustResize = 16 }

[Flags]
public enum StatusBarVisibility { Visible = 0 }

[Flags]
public enum SystemUiFlags { Visible = 0, LayoutStable = 256 }

public interface IViewParent
{
    IViewParent Parent { get; }
}
