// Stand-in for the AsyncAwaitUtil plug-in (not its code): GetAwaiter extensions so async methods can
// await Unity's async operations and IEnumerators. Work not done yet runs as a coroutine on a hidden
// runner object ("~AsyncRunner", kept across scene loads) and the caller goes on when it finishes;
// work already done (the engine's async operations always are) goes on at once.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class AwaitExtensions
{
    static AsyncRunner runner;

    public static RoutineAwaiter GetAwaiter(this AsyncOperation operation) => new RoutineAwaiter(Wait(operation));

    public static RoutineAwaiter<AssetBundle> GetAwaiter(this AssetBundleCreateRequest request) =>
        new RoutineAwaiter<AssetBundle>(Wait(request), () => request.assetBundle);

    public static RoutineAwaiter<UnityEngine.Object> GetAwaiter(this AssetBundleRequest request) =>
        new RoutineAwaiter<UnityEngine.Object>(Wait(request), () => request.asset);

    /// <summary>Starts the routine as a coroutine at once (it runs to its first yield).</summary>
    public static RoutineAwaiter GetAwaiter(this IEnumerator routine) => new RoutineAwaiter(Run(routine));

    static Coroutine Wait(AsyncOperation operation) => operation.isDone ? null : Run(Until(operation));

    static IEnumerator Until(AsyncOperation operation)
    {
        yield return operation;
    }

    static Coroutine Run(IEnumerator routine)
    {
        if (runner == null)
        {
            var go = new GameObject("~AsyncRunner");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<AsyncRunner>();
        }
        return runner.StartCoroutine(routine);
    }

    internal static void Reset() => runner = null;
}

internal sealed class AsyncRunner : MonoBehaviour { }

public class RoutineAwaiter : INotifyCompletion
{
    readonly Coroutine routine;

    internal RoutineAwaiter(Coroutine routine) { this.routine = routine; }

    public bool IsCompleted => routine == null || routine.done;

    public void OnCompleted(Action continuation)
    {
        if (IsCompleted) continuation();
        else routine.Finished += continuation;
    }

    public void GetResult() { }
}

public sealed class RoutineAwaiter<T> : RoutineAwaiter
{
    readonly Func<T> result;

    internal RoutineAwaiter(Coroutine routine, Func<T> result) : base(routine) { this.result = result; }

    public new T GetResult() => result();
}
