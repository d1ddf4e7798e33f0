/*
 * Holds exactly one of two values, tagged by the constructor that set it; Match calls the function
 * for that case. The implicit conversions let a plain A or B stand where the union is expected.
 */
namespace SharedUtils;
using System;

public sealed class Union2<A, B>
{
    // Cases.
    private readonly A Item1;
    private readonly B Item2;
    /// <summary>Tag. Possible values are 0,  1</summary>
    private readonly int tag; // 0 = A, 1 = B

    // Constructors for cases.
    [System.Diagnostics.DebuggerStepThrough]
    public Union2(A item)
    {
        this.Item1 = item;
        this.tag = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    public Union2(B item)
    {
        this.Item2 = item;
        this.tag = 1;
    }

    private Union2()
    {
    }

    public static implicit operator Union2<A, B>(A item) => new Union2<A, B>(item);
    public static implicit operator Union2<A, B>(B item) => new Union2<A, B>(item);

    /// <summary>
    /// Any tag other than 0 goes to g, so the constructor used decides the branch.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public T Match<T>(Func<A, T> f, Func<B, T> g)
    {
        switch (this.tag)
        {
            case 0:
                return f(this.Item1);

            default:
                return g(this.Item2);
        }
    }
}
