using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, UI sounds, tank voice-overs, audience reactions, music and ambience.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    #region Sources
    public AudioSource SFXSource;
    public AudioSource UISource;
    public AudioSource VOSource;
    public AudioSource AudienceSource;
    public AudioSource BGMSource;
    public AudioSource MenuAmbientSource;
    public AudioSource InGameAmbientSource;
    #endregion

    #region Clips
    public List<SFXNetworkInfo> SFXClips;
    /// <summary>
    /// Indexed by UISFXType; None plays nothing.
    /// </summary>
    public CustomAudioData[] UIClips;
    /// <summary>
    /// Indexed by AudienceSFXType.
    /// </summary>
    public CustomAudioData[] AudienceClips;
    public CustomAudioData SmallCheer;
    public CustomAudioData BigCheer;
    /// <summary>
    /// Indexed by BGMType.
    /// </summary>
    public CustomAudioData[] BGMClips;
    #endregion

    void Start()
    {
        SwitchAmbientSource(false);
    }

    #region Playback
    public void PlayClip(SFXType type)
    {
        SFXNetworkInfo info = SFXClips.Find(item => item.Type == type);
        if (info != null)
        {
            SFXSource.PlayOneShot(info.Clip, info.Volume);
        }
    }

    public void PlayUIAudio(UISFXType type)
    {
        if (type != UISFXType.None)
        {
            Play(UISource, UIClips[(int)type]);
        }
    }

    /// <summary>
    /// A random line of the tank's voice: the highlighted tank in the garage, the player's own tank otherwise.
    /// </summary>
    public void PlayCharacteVO(CharacterVOType type)
    {
        TankManager tanks = Singleton<TankManager>.Instance;
        TankInfo tank = type == CharacterVOType.TankHighlighted ? tanks.GetCurrentHighlightedTank() : tanks.Tanks[(int)Singleton<GameManager>.Instance.SelfInfo.Style];
        CharacterVOInfo info = tank.VOInfo.Find(item => item.Type == type);
        if (info != null && info.Clips.Count > 0)
        {
            Play(VOSource, info.Clips[Random.Range(0, info.Clips.Count)]);
        }
    }

    public void PlayAudienceSFX(AudienceSFXType type)
    {
        Play(AudienceSource, AudienceClips[(int)type]);
    }

    /// <summary>
    /// The big cheer is for a hit after a long time without one.
    /// </summary>
    public void PlayAudienceCheer(bool bigCheer)
    {
        Play(AudienceSource, bigCheer ? BigCheer : SmallCheer);
    }

    public void PlayBGM(BGMType type)
    {
        CustomAudioData music = BGMClips[(int)type];
        if (BGMSource.clip == music.Clip)
        {
            return;
        }
        BGMSource.clip = music.Clip;
        BGMSource.volume = music.Volume;
        BGMSource.loop = true;
        BGMSource.Play();
    }

    public void SwitchAmbientSource(bool inGame)
    {
        AudioSource from = inGame ? MenuAmbientSource : InGameAmbientSource;
        AudioSource to = inGame ? InGameAmbientSource : MenuAmbientSource;
        from.Stop();
        to.loop = true;
        to.Play();
    }

    void Play(AudioSource source, CustomAudioData data)
    {
        source.PlayOneShot(data.Clip, data.Volume);
    }
    #endregion
}
