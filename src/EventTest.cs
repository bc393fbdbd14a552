/*
 * Awake hooks TestEvent onto EventTester's delegate and then deactivates its own GameObject; the
 * handler and the other callbacks have empty bodies.
 */
using UnityEngine;

public class EventTest : MonoBehaviour
{
	public EventTest()
	{
	}

	public void OnEnable()
	{
	}

	public void OnDisable()
	{
	}

	public void Awake()
	{
		Singleton<EventTester>.Instance.OnTestEvent += new EventTester.TestEvent(TestEvent);
		base.gameObject.SetActive(false);
	}

	public void TestEvent(string sender)
	{
	}

	public void OnDestroy()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
