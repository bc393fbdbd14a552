using System;
using System.Collections.Generic;
using UnityEngine;

#region Structs

/// <summary>
/// Marked Serializable so Unity can show and store it in the Inspector; the same applies to every
/// record in this file.
/// </summary>
[Serializable]
public class TankInfo
{
    public string TankName;

    public TanksStyle Style;

    public PowerUpType TankPowerUp;

    public List<CharacterVOInfo> VOInfo;

    public string TankPowerUpInfo;

    public Sprite TankPowerUpSprite;

    public Material TankMaterial;

    /// <summary>
    /// Used when no unlockable skin is picked, and paired with DefaultSkinColor.
    /// </summary>
    public Texture DefaultSkin;
    public Color DefaultSkinColor;
    public List<SkinInfo> UnlockableSkins;

    public Sprite MainMenuCutoutSprite;

    public Sprite CharacterSelectSprite;

    public Sprite CharacterChatSprite;

    public Sprite TankLogoSprite;

    public Sprite TankRenderSprite;

    public Sprite TankInfoSprite;

    public Sprite VersusScreenSprite;

    public TankSelectionElement SelectionElement;

    public int TankUpgradeLevel;
    public float ShootingCooldown;

    public TankStatsData HP;
    public TankStatsData Damage;
    public TankStatsData Speed;
    public TankStatsData AbilityDamage;

    public bool IsOwned;
}

[Serializable]
public class SkinInfo
{
    public Texture SkinTexture;
    public Color SkinColor;
    public bool IsOwned;
}

[Serializable]
public class CustomAudioData
{
    public AudioClip Clip;
    public MinMaxFloat Pitch;
    /// <summary>
    /// A fresh instance starts at full volume, since Unity fills the field from this initializer
    /// when the class is first created.
    /// </summary>
    public float Volume = 1f;
}

[Serializable]
public class SFXNetworkInfo
{
    public SFXType Type;
    public AudioClip Clip;
    public bool IsLocal;
    /// <summary>
    /// Starts at full volume when created, like CustomAudioData.Volume.
    /// </summary>
    public float Volume = 1f;
}

[Serializable]
public class LeaderboardData
{
    public string PlayerName;
    public int PlayerPosition;
    public int TrophyCount;

    public int colour;

    public bool IsFriend;
    public bool IsSelf;
}

[Serializable]
public class PlayerData
{
    public PlayerDataType TypeOfData;
    /// <summary>
    /// DataValue is stored as a string whatever TypeOfData says, so readers must convert it
    /// themselves.
    /// </summary>
    public string DataID;
    public string DataValue;
}

#endregion
