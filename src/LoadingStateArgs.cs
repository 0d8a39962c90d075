/*
 * Bundles what a loading state needs: the loader and the arguments to enter it with, then the type
 * and arguments of the state entered afterwards; the callback goes to the base.
 */
using System;

public sealed class LoadingStateArgs : StateArgs
{
    public WMultBatchLoader loader;
    public object[] loaderEnterArgs;
    public Type nextStateType;
    public StateArgs nextStateArgs;

    public LoadingStateArgs(WMultBatchLoader loader, object[] loaderEnterArgs, Type nextStateType, StateArgs nextStateArgs, Action<bool> cb = null)
        : base(cb)
    {
        this.loader = loader;
        this.loaderEnterArgs = loaderEnterArgs;
        this.nextStateType = nextStateType;
        this.nextStateArgs = nextStateArgs;
    }
}
