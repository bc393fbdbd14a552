using UnityEngine;

public class PlayParticleOnEvent : MonoBehaviour
{
    ParticleSystem ps;

    //This particle should be played when this event is fired
    public UIEventName inEvent;

    public void Awake()
    {
        //When the corresponding UI event is fired, call OnUIEvent function
        UIManager.Instance.OnUIEvent += OnUIEvent;
        GetPS();
    }

    public void OnUIEvent(UIEventName newEventname)
    {
        //When the corresponding UI event is fired, play the particle system
        if (newEventname == inEvent)
        {
            // Needs a ParticleSystem on this object, or ps is null.
            ps.Play();
        }
    }

    public void GetPS()
    {
        //Cache your partice objects
        if (ps == null)
        {
            ps = GetComponent<ParticleSystem>();
        }
    }
}
