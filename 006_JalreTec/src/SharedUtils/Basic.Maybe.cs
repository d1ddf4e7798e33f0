/*
 * Holds an optional value, with a flag recording whether one was supplied; Match, Map and
 * GetOrElse branch on that flag. The default struct value is empty.
 */
namespace SharedUtils;

using System;

public struct Maybe<T>
{
    private readonly T value;
    private readonly bool hasValue;

    /// <summary>
    /// Marks the value present even when it is null; From turns null into an empty instance
    /// instead.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public Maybe(T value)
    {
        this.value = value;
        this.hasValue = true;
    }

    [System.Diagnostics.DebuggerStepThrough]
    public TResult Match<TResult>(Func<T, TResult> some, Func<TResult> none)
    {
        if (!this.hasValue)
        {
            return none();
        }

        return some(this.value);
    }

    /// <summary>
    /// A null result from convert still gives a present value, because it is wrapped by the
    /// constructor rather than From.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public Maybe<TResult> Map<TResult>(Func<T, TResult> convert)
    {
        if (!this.hasValue)
        {
            return new Maybe<TResult>();
        }

        return new Maybe<TResult>(convert(this.value));
    }

    [System.Diagnostics.DebuggerStepThrough]
    public T GetOrElse(T defaultValue)
    {
        if (!this.hasValue)
        {
            return defaultValue;
        }

        return this.value;
    }

    [System.Diagnostics.DebuggerStepThrough]
    public static Maybe<T> From(T value)
    {
        if (value == null)
        {
            return new Maybe<T>();
        }

        return new Maybe<T>(value);
    }
}
