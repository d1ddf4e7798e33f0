/*
 * Holds exactly one of three values, tagged 0, 1 or 2 by the constructor that set it, and Match
 * dispatches on the tag to the matching function. It has no implicit conversions, so values must
 * be wrapped with a constructor.
 */
namespace SharedUtils;
using System;

public sealed class Union3<A, B, C>
{
    // Cases.
    private readonly A Item1;
    private readonly B Item2;
    private readonly C Item3;

    /// <summary>Tag. Possible values are 0,  1,  2</summary>
    private readonly int tag; // 0 = A, 1 = B, 2 = C

    // Constructors for cases.
    [System.Diagnostics.DebuggerStepThrough]
    public Union3(A item)
    {
        this.Item1 = item;
        this.tag = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    public Union3(B item)
    {
        this.Item2 = item;
        this.tag = 1;
    }

    [System.Diagnostics.DebuggerStepThrough]
    public Union3(C item)
    {
        this.Item3 = item;
        this.tag = 2;
    }

    private Union3()
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    public T Match<T>(Func<A, T> f, Func<B, T> g, Func<C, T> h)
    {
        switch (this.tag)
        {
            case 0:
                return f(this.Item1);

            case 1:
                return g(this.Item2);

            // Tag 2 reaches this branch as the default case.
            default:
                return h(this.Item3);
        }
    }
}
