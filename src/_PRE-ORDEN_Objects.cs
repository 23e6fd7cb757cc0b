/*
 * Keeps pools of falling-object and bomb instances so they are reused instead of created for each
 * spawn. Init must run first: it builds both sets and preloads 15 instances of the current object
 * and 5 bombs. Use and UseBomb take an available entry or instantiate a new one, then rotate,
 * place and launch it above the screen. RelseaseObject and RelseaseBomb mark an instance as
 * available again, and ResetAll resets every pooled instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectContainer
{
    // singleton
    private static ObjectContainer _instance;
    public static ObjectContainer Objects
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ObjectContainer();
            }
            return _instance;
        }
    }
    /// <summary>
    /// ObjectPrefab does not override equality, so both sets compare entries by reference, and
    /// release looks entries up by their Prefab instance.
    /// </summary>
    HashSet<ObjectPrefab> ListPreLoadObjects;
    HashSet<ObjectPrefab> ListPreLoadBombs;
   

    public void Init()
    {
        ListPreLoadObjects = new HashSet<ObjectPrefab>();
        ListPreLoadBombs = new HashSet<ObjectPrefab>();
        SetNewObject(GameData.Instance.CurrentObject);
        InitBombs();
    }

    public void Use()
    {
        ObjectPrefab toReturn = null;
        // Preloaded entries start unavailable, so until RelseaseObject frees one, each call
        // instantiates a new instance and grows the pool.
        if (ListPreLoadObjects.Count != 0) toReturn = ListPreLoadObjects.FirstOrDefault(x => x.IsAvailable == true);
        if (toReturn == null)
        {
            toReturn = new ObjectPrefab { Number = GameData.Instance.CurrentObject.Number, Prefab = MonoBehaviour.Instantiate(GameData.Instance.CurrentObject.PrefabObject), IsAvailable = false };
            ListPreLoadObjects.Add(toReturn);
        }
        else toReturn.IsAvailable = false;

        // The spin is a whole number of degrees from 0 to 359, x falls between -2.3 and 2.4 with y
        // at 9, and the pitch varies between 1 and 2 so repeated sounds differ.
        toReturn.Prefab.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        toReturn.Prefab.GetComponent<MovingObject>().SetShadow();

        toReturn.Prefab.transform.position = new Vector3(Random.Range(-2.3f, 2.4f), 9, 0);
        

        toReturn.Prefab.GetComponent<MovingObject>().MoveObject();
        toReturn.Prefab.GetComponent<AudioSource>().pitch = Random.Range(1f, 2);

    }


   public void RelseaseObject(GameObject prefab)
    {

        ObjectPrefab toRelease = ListPreLoadObjects.FirstOrDefault(x => x.Prefab == prefab);
        // If prefab is not in the pool, FirstOrDefault returns null and this line throws a
        // NullReferenceException.
        toRelease.IsAvailable = true;
    }

    public void UseBomb()
    {
        ObjectPrefab toReturn = null;
        if (ListPreLoadBombs.Count != 0) toReturn = ListPreLoadBombs.FirstOrDefault(x => x.IsAvailable == true);
        if (toReturn == null)
        {
            toReturn = new ObjectPrefab { Prefab = MonoBehaviour.Instantiate(PrefabManager.GetBomb()) };
            ListPreLoadBombs.Add(toReturn);
        }
        toReturn.IsAvailable = false;

        toReturn.Prefab.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        toReturn.Prefab.GetComponent<MovingObject>().SetShadow();

        toReturn.Prefab.transform.position = new Vector3(Random.Range(-2.3f, 2.4f), 9, 0);

        toReturn.Prefab.GetComponent<MovingObject>().MoveObject();
    }


    public void RelseaseBomb(GameObject prefab)
    {

        // Before reuse the bomb's animation is rewound, its sorting order is set to 3, and it is
        // parked at x -16, outside the spawn range.
        prefab.GetComponent<Animator>().Rebind();
        prefab.GetComponent<SpriteRenderer>().sortingOrder = 3;
        prefab.transform.position = new Vector3(-16, 9, 0);
        ObjectPrefab toRelease = ListPreLoadBombs.FirstOrDefault(x => x.Prefab == prefab);
        toRelease.IsAvailable = true;
    }


    public void ResetAll()
    {
        foreach (ObjectPrefab item in ListPreLoadObjects)
        {
            item.Prefab.GetComponent<MovingObject>().ResetObject();
        }
        foreach (ObjectPrefab item in ListPreLoadBombs)
        {
            item.Prefab.GetComponent<MovingObject>().ResetObject();
        }
    }

    public void SetNewObject(Object newObject)
    {

        // Instances of the previous object are destroyed by tag and the set is replaced, so the
        // pool holds only the new object, whose 15 entries stay unavailable until released.
        GameObject[] objectsToClear = GameObject.FindGameObjectsWithTag("Object");
        foreach (GameObject item in objectsToClear)
        {
            MonoBehaviour.Destroy(item);
        }

        ListPreLoadObjects = new HashSet<ObjectPrefab>();
        for (int i = 0; i < 15; i++)
        {
            ListPreLoadObjects.Add(new ObjectPrefab { Number = newObject.Number, Prefab = MonoBehaviour.Instantiate(newObject.PrefabObject), IsAvailable = false });
        }
    }

    public void InitBombs()
    {
        for (int i = 0; i < 5; i++)
        {
            ListPreLoadBombs.Add(new ObjectPrefab { Prefab = MonoBehaviour.Instantiate(PrefabManager.GetBomb()) });
        }
    }



}

public class ObjectPrefab
{
    public int Number { get; set; }
    public bool IsAvailable { get; set; }
    public GameObject Prefab { get; set; }

}
