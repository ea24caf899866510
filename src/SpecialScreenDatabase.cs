/*
 * Asset that maps special screen ids to the prefab instantiated for each.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialScreen Database", menuName = "Data/Special Screen DDBB", order = 1)]
public class SpecialScreenDatabase : ScriptableObject
{
    public List<ScreenIdValuePair> specialScreens = new List<ScreenIdValuePair>();

    public ScreenIdValuePair GetScreen(SpecialScreenID id)
    {
        // First returns the earliest matching entry and throws when the id has none.
        return specialScreens.First(sc => sc.id == id);
    }
}

[System.Serializable]
public class ScreenIdValuePair
{
    public SpecialScreenID id;
    public GameObject screenGo;
}
