/*
 * Spawns a random prefab from the Items resources folder at this object's position and rotation,
 * as a Photon scene object when online and as a local instance otherwise.
 */
using Photon.Pun;
using UnityEngine;

public class ItemSpawner : HelperObject
{
    public string[] itemNames;

    protected override void OnAwake()
    {
        destroying = false;
    }

    public void Spawn()
    {
        // Random.Range with int bounds excludes the upper bound, so every index is valid.
        string path = "Items/" + itemNames[Random.Range(0, itemNames.Length)];
        if (Game.isOnline)
        {
            PhotonNetwork.InstantiateSceneObject(path, transform.position, transform.rotation);
        }
        else
        {
            Instantiate(Resources.Load<GameObject>(path), transform.position, transform.rotation);
        }
    }
}
