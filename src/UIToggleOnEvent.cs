/*
 * Sets its own GameObject's active state when UIManager broadcasts the matching event name. Awake
 * subscribes before applying the startup state, so the handler stays attached while the object is
 * inactive and can re-enable it. OnDestroy unsubscribes.
 */
using UnityEngine;

public class UIToggleOnEvent : MonoBehaviour {
    public UIEventName eventName;
    public bool stateToSet;
    public bool turnOffAtAwake;
    public void OnUIEvent(UIEventName newEventname)
    {
        if (newEventname == eventName)
        {
            Debug.Log("Listened"+gameObject.name+newEventname);
            gameObject.SetActive(stateToSet);
        }
    }
    public void Awake()
    {
        
        Singleton<UIManager>.Instance.OnUIEvent += OnUIEvent;
        gameObject.SetActive(!turnOffAtAwake);
    }

    public void OnDestroy()
    {
        Singleton<UIManager>.Instance.OnUIEvent -= OnUIEvent;
    }
}
