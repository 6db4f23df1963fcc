/*
 * Base for map objects that store their settings as a string and list clip names.
 */
using UnityEngine;

public class MapObjectDataInjection : MonoBehaviour
{
    public virtual string GetData()
    {
        return string.Empty;
    }

    public virtual void SetData(string dataString)
    {

    }

    public virtual string[] GetClips()
    {
        return new string[0];
    }
}
