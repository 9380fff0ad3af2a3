// Stand-in for UniTask, which no registry here serves: .NET's Task, with delays counted in game
// time and resumed on the frame loop of PlayerLoop.cs. Only the members that the game calls.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks;

[AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
public readonly struct UniTask
{
    private readonly Task _task;

    public UniTask(Task task) => _task = task;

    public TaskAwaiter GetAwaiter() => (_task ?? Task.CompletedTask).GetAwaiter();

    public static UniTask Yield()
    {
        var next = new TaskCompletionSource();
        PlayerLoop.NextFrame(next.SetResult);
        return new UniTask(next.Task);
    }

    /// <summary>
    /// Cancellation is checked only after a frame's yield, so a delay of zero or less returns
    /// normally even when the token is already cancelled, whereas UniTask's own Delay returns a
    /// cancelled task at once.
    /// </summary>
    public static async UniTask Delay(int millisecondsDelay, CancellationToken cancellationToken = default)
    {
        var end = Time.time + millisecondsDelay / 1000f;
        while (Time.time < end)
        {
            await Yield();
            cancellationToken.ThrowIfCancellationRequested();
        }
    }
}

public struct UniTaskMethodBuilder
{
    private AsyncTaskMethodBuilder _builder;

    public static UniTaskMethodBuilder Create() => new() { _builder = AsyncTaskMethodBuilder.Create() };
    public UniTask Task => new(_builder.Task);
    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
    public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
    public void SetResult() => _builder.SetResult();

    /// <summary>A fault other than a cancel is logged, as UniTask logs one that nothing awaits.</summary>
    public void SetException(Exception exception)
    {
        if (exception is not OperationCanceledException) Debug.LogError(exception.Message);
        _builder.SetException(exception);
    }

    public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
        where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
        _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

    public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
        where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
        _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
}

public static class UniTaskCancellationExtensions
{
    public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject) => gameObject.onDestroy.Token;
}
