using System;

/// <summary>
/// One stat of a tank: its base value raised by each upgrade level the server reports.
/// </summary>
[Serializable]
public class TankStatsData
{
    public float BaseValue;
    public float PerUpgradeIncrease;
    public TankStatUpgradeInfo UpgradeInfo = new TankStatUpgradeInfo();

    public float Modified
    {
        get { return BaseValue + UpgradeInfo.UpgradeLevel * PerUpgradeIncrease; }
    }

    public void InsertUpgradeInfo(TankStatUpgradeInfo info)
    {
        UpgradeInfo = info;
    }
}
