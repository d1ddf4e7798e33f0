namespace SharedUtils;

/// <summary>
/// Union2.Of(x) gives x back unchanged; the implicit conversions of Union2&lt;A, B&gt; then make it
/// whichever case its target type has for it.
/// </summary>
public static class Union2
{
    [System.Diagnostics.DebuggerStepThrough]
    public static T Of<T>(T item) => item;
}
