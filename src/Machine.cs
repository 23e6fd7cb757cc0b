using UnityEngine;
/// <summary>
/// Binary serialized into the save file. Only the auto properties are stored; ImageObject and
/// PrefabObject are computed on each read, and ImageObject loads from Resources every time, e.g.
/// Number 3 reads ImageObjectFolder + "3".
/// </summary>
[System.Serializable]
public class Machine
{
    /// <summary>
    /// Public constructor
    /// </summary>
    public Machine()
    {
    }

    /// <summary>
    /// Public constructor with number
    /// </summary>
    /// <param name="number">number of the object</param>
    public Machine(int number)
    {
        Number = number;
    }
    /// <summary>
    /// Number of the Machine. Each number is unique
    /// </summary>
    public int Number { get; set; }
    /// <summary>
    /// Target for the Object
    /// </summary>
    public Target Target { get; set; }
    /// <summary>
    /// True if the Object is Unlock by the user
    /// </summary>
    public bool Unlock { get; set; }
    /// <summary>
    /// True if this is a new object for users
    /// </summary>
    public bool IsNew { get; set; }
    /// <summary>
    /// Sprite for current object
    /// </summary>
    public Sprite ImageObject { get{ return Resources.Load<Sprite>(Parameters.ImageObjectFolder + Number.ToString()); } }
    /// <summary>
    /// Game object prefab for the current object
    /// </summary>
    public GameObject PrefabObject { get{ return PrefabManager.GetObject(Number); } }


}
