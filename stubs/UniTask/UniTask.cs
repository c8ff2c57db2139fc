// Plain stand-in for UniTask (Cysharp.Threading.Tasks): not the library itself.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;
using Cysharp.Threading.Tasks.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    public enum UniTaskStatus { Pending, Succeeded, Faulted, Canceled }

    /// <summary>The completion shared by a task and what completes it; continuations run where it completes.</summary>
    internal sealed class Promise<T>
    {
        public UniTaskStatus Status;
        T result;
        ExceptionDispatchInfo error;
        Action continuation;

        public bool TrySetResult(T value)
        {
            if (Status != UniTaskStatus.Pending) return false;
            result = value; Status = UniTaskStatus.Succeeded; Run(); return true;
        }

        public bool TrySetException(Exception e)
        {
            if (Status != UniTaskStatus.Pending) return false;
            error = ExceptionDispatchInfo.Capture(e);
            Status = e is OperationCanceledException ? UniTaskStatus.Canceled : UniTaskStatus.Faulted;
            Run(); return true;
        }

        void Run() { Action c = continuation; continuation = null; c?.Invoke(); }
        public void OnCompleted(Action c) { if (Status != UniTaskStatus.Pending) c(); else continuation += c; }

        public T GetResult()
        {
            if (Status == UniTaskStatus.Pending) throw new InvalidOperationException("The task has not completed.");
            error?.Throw();
            return result;
        }

        internal static void Forget(Promise<T> p)
        {
            p?.OnCompleted(() =>
            {
                try { p.GetResult(); }
                catch (OperationCanceledException) { }
                catch (Exception e) { Debug.LogException(e); }
            });
        }
    }

    /// <summary>An awaitable with no result. Waits (Delay, DelayFrame, Yield, NextFrame, WaitUntil) are checked once a
    /// frame on <see cref="EngineLoop.Ticked"/>, and what awaits them continues there.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        readonly Promise<bool> promise;
        internal UniTask(Promise<bool> promise) { this.promise = promise; }

        public static readonly UniTask CompletedTask = default;
        public UniTaskStatus Status => promise?.Status ?? UniTaskStatus.Succeeded;
        public Awaiter GetAwaiter() => new Awaiter(promise);
        /// <summary>Lets it run unawaited; a failure is logged.</summary>
        public void Forget() => Promise<bool>.Forget(promise);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise<bool> promise;
            internal Awaiter(Promise<bool> promise) { this.promise = promise; }
            public bool IsCompleted => promise == null || promise.Status != UniTaskStatus.Pending;
            public void GetResult() { promise?.GetResult(); }
            public void OnCompleted(Action continuation) { if (promise == null) continuation(); else promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }

        static readonly List<Func<bool>> waits = new List<Func<bool>>();

        static void Tick()
        {
            if (waits.Count == 0) { EngineLoop.Ticked -= Tick; return; }
            foreach (Func<bool> step in waits.ToArray()) if (step()) waits.Remove(step);
        }

        /// <summary>A task that completes on the first frame <paramref name="done"/> (asked once a frame) is true.</summary>
        static UniTask Poll(Func<bool> done, CancellationToken cancellationToken)
        {
            var p = new Promise<bool>();
            waits.Add(() =>
            {
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (!done()) return false;
                    p.TrySetResult(true);
                }
                catch (Exception e) { p.TrySetException(e); }
                return true;
            });
            EngineLoop.Ticked -= Tick;
            EngineLoop.Ticked += Tick;
            return new UniTask(p);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, cancellationToken);

        /// <summary>Completes once that much game time (or real time when ignoring time scale) has passed.</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, CancellationToken cancellationToken = default)
        {
            float left = (float)delayTimeSpan.TotalSeconds;
            return Poll(() => (left -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) <= 0f, cancellationToken);
        }

        public static UniTask DelayFrame(int delayFrameCount, CancellationToken cancellationToken = default)
        {
            int left = delayFrameCount;
            return left <= 0 ? CompletedTask : Poll(() => --left <= 0, cancellationToken);
        }

        public static UniTask Yield(CancellationToken cancellationToken = default) => Poll(() => true, cancellationToken);
        public static UniTask NextFrame(CancellationToken cancellationToken = default) => Poll(() => true, cancellationToken);
        public static UniTask WaitUntil(Func<bool> predicate, CancellationToken cancellationToken = default) => Poll(predicate, cancellationToken);

        public static UniTask WhenAll(params UniTask[] tasks) => WhenAll((IEnumerable<UniTask>)tasks);

        /// <summary>Completes when every task has; fails with the first failure.</summary>
        public static UniTask WhenAll(IEnumerable<UniTask> tasks)
        {
            var list = new List<UniTask>(tasks);
            if (list.Count == 0) return CompletedTask;
            var p = new Promise<bool>();
            int left = list.Count;
            foreach (UniTask t in list)
            {
                Awaiter a = t.GetAwaiter();
                a.OnCompleted(() =>
                {
                    try { a.GetResult(); } catch (Exception e) { p.TrySetException(e); }
                    if (--left == 0) p.TrySetResult(true);
                });
            }
            return new UniTask(p);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Promise<T> promise;
        readonly T result;
        internal UniTask(Promise<T> promise) { this.promise = promise; result = default; }
        public UniTask(T result) { promise = null; this.result = result; }

        public UniTaskStatus Status => promise?.Status ?? UniTaskStatus.Succeeded;
        public Awaiter GetAwaiter() => new Awaiter(this);
        public void Forget() => Promise<T>.Forget(promise);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> task;
            internal Awaiter(UniTask<T> task) { this.task = task; }
            public bool IsCompleted => task.promise == null || task.promise.Status != UniTaskStatus.Pending;
            public T GetResult() => task.promise == null ? task.result : task.promise.GetResult();
            public void OnCompleted(Action continuation) { if (task.promise == null) continuation(); else task.promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    /// <summary>The return type of fire-and-forget async methods; their failures are logged.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    public struct AsyncUniTaskMethodBuilder
    {
        Promise<bool> promise;
        public static AsyncUniTaskMethodBuilder Create() => default;
        public UniTask Task => promise == null ? UniTask.CompletedTask : new UniTask(promise);
        public void SetResult() { promise?.TrySetResult(true); }
        public void SetException(Exception exception) { (promise ??= new Promise<bool>()).TrySetException(exception); }
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise<bool>();
            awaiter.OnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise<bool>();
            awaiter.UnsafeOnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        Promise<T> promise;
        T result;
        public static AsyncUniTaskMethodBuilder<T> Create() => default;
        public UniTask<T> Task => promise == null ? new UniTask<T>(result) : new UniTask<T>(promise);
        public void SetResult(T value) { if (promise == null) result = value; else promise.TrySetResult(value); }
        public void SetException(Exception exception) { (promise ??= new Promise<T>()).TrySetException(exception); }
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise<T>();
            awaiter.OnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise<T>();
            awaiter.UnsafeOnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        public static AsyncUniTaskVoidMethodBuilder Create() => default;
        public UniTaskVoid Task => default;
        public void SetResult() { }
        public void SetException(Exception exception) { if (!(exception is OperationCanceledException)) Debug.LogException(exception); }
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            awaiter.OnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            awaiter.UnsafeOnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
    }
}
