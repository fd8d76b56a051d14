/*
 * Holds one surface's name, bounce, static friction, shot-power multiplier and display color. All
 * values are set once in the constructor and exposed through read-only properties. ToString prints
 * only the name and the color.
 */
using UnityEngine;

public class GolfSurface
{
    private string _surfaceName = "None";

    private float _bounceFactor;

    private float _staticFrictionFactor;

    private float _surfaceShotPowerMultiplier;

    private Color _surfaceColor = Color.white;

    public string SurfaceName => _surfaceName;
    public float BounceFactor => _bounceFactor;
    public float StaticFrictionFactor => _staticFrictionFactor;
    public float SurfaceShotPowerMultiplier => _surfaceShotPowerMultiplier;
    public Color SurfaceColor => _surfaceColor;


    public GolfSurface(string name, float bounceFactor, float staticFrictionFactor, float surfaceShotPowerMultipler, Color c)
    {
        _surfaceName = name;
        _bounceFactor = bounceFactor;
        _staticFrictionFactor = staticFrictionFactor;
        _surfaceShotPowerMultiplier = surfaceShotPowerMultipler;
        _surfaceColor = c;
    }

    public override string ToString()
    {
        return "[SC=>'" + _surfaceName + ",c='" + _surfaceColor + "']";
    }
}
