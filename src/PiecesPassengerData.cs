/*
 * Groups a passenger's network id with the ids of its pieces, a length and a status flag. The
 * constructor creates an empty id list, and the finalizer clears and releases it.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

public class PiecesPassengerData
{
    public NetworkInstanceId PassengerId;
    public List<NetworkInstanceId> PiecesPassengerId;
    /// <summary>
    /// Set separately and not tied to PiecesPassengerId.Count.
    /// </summary>
    public int Length;
    public bool status;

    public PiecesPassengerData()
    {
        PiecesPassengerId = new List<NetworkInstanceId>();
    }

    ~PiecesPassengerData()
    {
        PiecesPassengerId.Clear();
        PiecesPassengerId = null;
    }
}
