/*
 * When T is pressed, Update invokes OnTestEvent with a fixed sender string, calling every
 * subscribed handler.
 */
using UnityEngine;

public class EventTester : Singleton<EventTester>
{
	public TestEvent OnTestEvent;

	public EventTest test;

	public EventTester()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.T))
		{
			this.OnTestEvent("ur mum");
		}
	}

	public delegate void TestEvent(string sender);
}
