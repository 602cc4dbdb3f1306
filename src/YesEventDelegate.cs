/// <summary>
/// Declares a delegate type for methods with no arguments and no return value.
/// </summary>
public delegate void YesEventDelegate();
