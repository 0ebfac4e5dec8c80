/// <summary>
/// A callback with no arguments and no result (dialog buttons, snapshot completion, delayed calls).
/// </summary>
public delegate void VoidDelegate();
