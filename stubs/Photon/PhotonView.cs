// Stand-in for Photon PUN classic (1.x): PhotonView, its RPCs, and Photon.MonoBehaviour.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    /// <summary>The owner's player ID; 0 for a scene object, which the master client controls.</summary>
    public int ownerId;

    public bool isMine { get { return ownerId == 0 || ownerId == PhotonNetwork.player.ID; } }

    /// <summary>
    /// All, AllBuffered and MasterClient run the [PunRPC] method here at once (this client is the master),
    /// AllViaServer on the next frame; nobody else is in the room to receive Others and OthersBuffered.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        switch (target)
        {
            case PhotonTargets.All:
            case PhotonTargets.AllBuffered:
            case PhotonTargets.MasterClient:
                Execute(methodName, parameters);
                break;
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                PhotonNetwork.Later(() => { if (this) Execute(methodName, parameters); });
                break;
        }
    }

    void Execute(string methodName, object[] args)
    {
        bool found = false;
        foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (var t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !m.IsDefined(typeof(PunRPC)) || !Fits(m.GetParameters(), args)) continue;
                    found = true;
                    try { m.Invoke(mb, args); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
        }
        if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + args.Length);
    }

    static bool Fits(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length) return false;
        for (int i = 0; i < ps.Length; i++)
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
        return true;
    }
}
