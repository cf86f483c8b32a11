using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Creates an asset that carries achievement flags and the first-start flag between scenes.
/// </summary>
[CreateAssetMenu(fileName = "currAchievments")]
public class achievments : ScriptableObject
{
    public List <bool> achievements;
    public bool firstStart;
    private void ForceSerialization()
    {
#if UNITY_EDITOR
        UnityEditor.EditorUtility.SetDirty(this);
#endif
    }
    public void change(bool b)
    {
        firstStart = b;
        ForceSerialization();
    }
    /// <summary>
    /// index must be within the achievements list, which Start and addTrophies expect to hold at
    /// least nine entries.
    /// </summary>
    public void changeAch(int index, bool value)
    {
        achievements[index] = value;
        ForceSerialization();
    }
}
