using System;
using System.IO;
using System.Text.Json.Nodes;
using PlayFab;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Job 1, the start: a fresh data folder, then the game's own first start.</summary>
public class StartTests
{
    /// <summary>Builds the host's scene on a fresh data folder, runs the commands, returns what the screen showed.</summary>
    public static string Play(string commands, string data = null, string device = "device-1")
    {
        var output = new StringWriter();
        Debug.Output = output;
        Scene.Build(new Options { Data = data ?? NewData(), Device = device });
        foreach (var line in commands.Split('\n')) if (!Scene.Run(line)) break;
        return output.ToString();
    }

    /// <summary>A fresh data folder's path (not yet created).</summary>
    public static string NewData() => Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

    /// <summary>Runs more commands in the running scene; returns what the screen showed since Play started.</summary>
    public static string Run(string commands)
    {
        foreach (var line in commands.Split('\n')) Scene.Run(line);
        return Debug.Output.ToString();
    }

    /// <summary>Runs the game, `each` every half second, until the text shows anew (after this call starts), then half a second more.</summary>
    public static bool Until(string text, Action each = null)
    {
        int from = Debug.Output.ToString().Length;
        for (int i = 0; i < 240; i++, Scene.Wait(0.5f))
        {
            if (Debug.Output.ToString().IndexOf(text, from) >= 0) return Scene.Wait(0.5f);
            each?.Invoke();
        }
        return false;
    }

    /// <summary>A store edit between two starts: the first account in the stand-in's store file.</summary>
    internal static void EditAccount(string data, Action<JsonNode> edit)
    {
        string file = Path.Combine(data, "playfab-store.json");
        var store = JsonNode.Parse(File.ReadAllText(file));
        edit(store["Accounts"][0]);
        File.WriteAllText(file, store.ToJsonString());
    }

    [Fact]
    public void FirstStartCreatesAnAccountLoadsAndTheNextFindsIt()
    {
        string data = NewData();
        string shown = Play("wait 20", data);
        Assert.DoesNotContain("[exception]", shown);
        Assert.Contains("[ui] SPLASH_EXIT", shown);
        Assert.Single(PlayFabBackend.Accounts);
        var pm = PlayfabManager.Instance;
        Assert.True(pm.LoginInit && pm.DataInit && pm.CatalogInit && pm.FriendsInit && pm.MessagesInit && GameManager.Instance.IsPhotonConnected);
        Assert.Equal(PlayFabBackend.Accounts[0].PlayFabId, GameManager.Instance.SelfInfo.PlayFabID);
        Assert.Equal(4, TankManager.Instance.Tanks.Count);
        Assert.Equal(4, pm.Purchases.Tanks.Count);
        Assert.True(TankManager.Instance.Tanks[0].IsOwned);
        Assert.Equal(FTUEState.FirstGame, FTUEManager.Instance.CurrentFTUEState);

        string id = GameManager.Instance.SelfInfo.PlayFabID;
        shown = Play("wait 20", data);
        Assert.Single(PlayFabBackend.Accounts);
        Assert.Equal(id, GameManager.Instance.SelfInfo.PlayFabID);
        // A tutorial left unfinished is played again, not the menu
        Assert.Equal(FTUEState.FirstGame, FTUEManager.Instance.CurrentFTUEState);
        Assert.DoesNotContain("MAINMENU_ENTER", shown);
    }
}
