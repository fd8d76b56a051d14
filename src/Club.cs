/*
 * Holds the fixed values for one golf club. The constructor sets them once and read-only
 * properties expose them. The meter distances are worked out from the stored yard figures on each
 * read, using GolfConstants.YARDS_TO_METERS.
 */
using UnityEngine;

public class Club
{
    public enum eClubType
    {
        UNDEFINED,
        DRIVER,
        WOOD,
        IRON,
        WEDGE,
        SAND_WEDGE,
        PUTTER
    }

    public eClubType ClubType
    {
        get { return _clubType; }
    }

    public string ClubName
    {
        get { return _clubName; }
    }

    public float ClubPower
    {
        get { return _clubPower; }
    }

    public float ClubLoftFactor
    {
        get { return _clubLoftFactor; }
    }

    public float YardDistance
    {
        get { return _yardDistance; }
    }

    public float FirstBounceYardDistance
    {
        get { return _firstBounceYardDistance; }
    }

    /// <summary>
    /// This is worked out on each read, not stored, so it always matches _yardDistance and no meter
    /// value can drift from the yard value.
    /// </summary>
    public float MeterDistance
    {
        get { return _yardDistance * GolfConstants.YARDS_TO_METERS; }
    }

    public float FirstBounceMeterDistance
    {
        get { return _firstBounceYardDistance * GolfConstants.YARDS_TO_METERS; }
    }

    eClubType _clubType;
    /// <summary>
    /// The constructor always overwrites this "Default" value with the name it receives.
    /// </summary>
    string _clubName = "Default";
    float _clubPower;
    float _clubLoftFactor;
    float _yardDistance;
    float _firstBounceYardDistance;

    public Club(eClubType clubType, string name, float power, float loft, float yardDistance, float firstBounceYardDistance)
    {
        _clubType = clubType;
        _clubName = name;
        _clubPower = power;
        _clubLoftFactor = loft;
        _yardDistance = yardDistance;
        _firstBounceYardDistance = firstBounceYardDistance;
    }
}
