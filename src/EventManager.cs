/*
 * Runs an action once a given number of seconds has passed, using a coroutine on this singleton.
 */
using System;
using System.Collections;
using UnityEngine;

public class EventManager : Singleton<EventManager>
{
	public void QueueDelegate(Action action, float time)
	{
		StartCoroutine(Invoker(action, time));
	}
	
	public IEnumerator Invoker(Action action, float time)
	{
		yield return new WaitForSeconds(time);
		action();
	}
}
