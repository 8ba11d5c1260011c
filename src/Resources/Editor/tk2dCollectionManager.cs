/*
 * Holds an inspector-assigned array of sprite collections and returns one by index; out-of-range
 * indices throw.
 */
using UnityEngine;

public class tk2dCollectionManager : MonoBehaviour {

    public tk2dSpriteCollection[] CollectionList;

    void Start()
    {
    }

    public tk2dSpriteCollection GetSpriteColliction(int num)
    {
        return CollectionList[num];
    }
    // Update is called once per frame
    void Update()
    {
    }
}
