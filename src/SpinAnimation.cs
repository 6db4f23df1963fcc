/*
 * Rotates the object about its local Z axis by speed degrees each second; speed is stored as an
 * invariant-culture string.
 */
using System.Globalization;
using UnityEngine;

public class SpinAnimation : MapObjectDataInjection
{
    public float speed;

    public override string GetData()
    {
        return speed.ToString(CultureInfo.InvariantCulture);
    }

    public override void SetData(string dataString)
    {
        speed = float.Parse(dataString, CultureInfo.InvariantCulture);
    }

    void Update()
    {
        transform.localEulerAngles += Vector3.forward * speed * Time.deltaTime;
    }
}
