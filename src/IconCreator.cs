/*
 * Publishes the ball sets through a static instance and picks random icon numbers as strings.
 */
using UnityEngine;

public class IconCreator : MonoBehaviour
{
    public static IconCreator instance;


    public GameObject[] BallsSets;

    public const int setSize = 11;

    void Awake()
    {
        instance = this;
    }


    public static string GetIcon()
    {
        // The integer Random.Range excludes its upper bound, so this returns "1" to "10", never
        // "11".
        return UnityEngine.Random.Range(1, setSize).ToString();
    }


}
