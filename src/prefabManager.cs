/*
 * Loads prefabs by path from Unity Resources folders. Each call returns null when nothing is found
 * at the path or the asset is not a GameObject, so callers must check the result before
 * instantiating.
 */
using UnityEngine;
public static class PrefabManager
{
    public static GameObject GetObject(int number)
    {
        return Resources.Load(Parameters.PrefabObjectFolder + number.ToString()) as GameObject;
    }

    public static GameObject GetBomb()
    {
        return Resources.Load("Prefab/Bomb") as GameObject;
    }

    public static GameObject GetWatch()
    {
        return Resources.Load("Prefab/Watch") as GameObject;
    }

    public static GameObject GetPointAnimation()
    {
        return Resources.Load("Prefab/AddPointAnimation") as GameObject;
    }

    public static GameObject GetRoulettePrefab(string name)
    {
        return Resources.Load("Prefab/Roulette/" + name) as GameObject;
    }
}
