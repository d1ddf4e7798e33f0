/*
 * Declares a delegate that takes three values plus a fourth by reference, so a handler can
 * overwrite the caller's variable.
 */
namespace Authentication
{
    internal delegate void RequestHandler<T0, T1, T2, T3>(T0 arg1, T1 arg2, T2 arg3, ref T3 arg4);
}
