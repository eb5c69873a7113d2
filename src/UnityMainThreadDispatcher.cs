using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using UnityEngine;
using LanvaRa.Common;
using System.Collections;

/// <summary>
/// Unity main thread dispatcher.
/// </summary>
public class UnityMainThreadDispatcher : SingletonMonoBehaviour<UnityMainThreadDispatcher>
{
	/// <summary>
	/// Static and guarded by a lock, so background threads can enqueue work for the main thread.
	/// </summary>
	private static readonly Queue<Action> _executionQueue = new Queue<Action>();

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// The queue is drained while holding the lock, so an action that enqueues more runs in
		// this same frame. Enqueue from another thread waits until the drain ends.
		lock(_executionQueue)
		{
			while (_executionQueue.Count > 0)
			{
				_executionQueue.Dequeue().Invoke();
			}
		}
	}

	/// <summary>
	/// Enqueue the specified action.
	/// </summary>
	/// <param name="action">Action.</param>
	public void Enqueue(IEnumerator action)
	{
		lock (_executionQueue)
		{
            // run the action function in Unity main thread
			_executionQueue.Enqueue(() => {
				// StartCoroutine must be called on the main thread, so it is deferred into Update.
				StartCoroutine(action);
			});
		}
	}

	/// <summary>
	/// Enqueue the specified action.
	/// </summary>
	/// <param name="action">Action.</param>
	public void Enqueue(Action action)
    {
        Enqueue(ActionWrapper(action));
    }

	/// <summary>
	/// Wraps the specified action into a coroutine.
	/// </summary>
	/// <returns>The wrapper.</returns>
	/// <param name="action">The action to run.</param>
    IEnumerator ActionWrapper(Action action)
    {
        // Runs synchronously inside the coroutine's first step, on the main thread.
        action();
        yield return null;
    }
}
