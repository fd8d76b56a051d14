using UnityEngine;

/// <summary>
/// Plain data types that BinaryFormatter can write into hole files, where Unity's own types can't go.
/// </summary>
public static class GolfDataTypes
{
    [System.Serializable]
    public class GolfVector3
    {
        private float _x;
        private float _y;
        private float _z;

        public GolfVector3(Vector3 v)
        {
            _x = v.x;
            _y = v.y;
            _z = v.z;
        }

        public Vector3 getVector3()
        {
            return new Vector3(_x, _y, _z);
        }
    }
}
